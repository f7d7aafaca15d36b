namespace WelteRo.Models
{
	/// <summary>
	/// Values are fixed at 1 and 2.
	/// </summary>
	public enum UserFeedbackType { Suggestion = 1, FailureReport = 2 }
}
