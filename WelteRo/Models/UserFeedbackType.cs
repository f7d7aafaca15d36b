/*
 * User feedback kinds numbered from 1, so the default value 0 matches neither.
 */
namespace WelteRo.Models
{
	public enum UserFeedbackType { Suggestions = 1, AppFailures = 2 }
}
