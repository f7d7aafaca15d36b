/*
 * A feedback message with a type, a sender email address and text, serialised under the JSON names
 * set by the JsonProperty attributes.
 */
using Newtonsoft.Json;


namespace WelteRo.Models
{
	public partial class UserFeedback
	{
		[JsonProperty("feedbackType_Id")]
		public UserFeedbackType UserFeedbackType { get; set; }

		[JsonProperty("emailAddress")]
		public string EmailAddress { get; set; }

		[JsonProperty("feedback")]
		public string Feedback { get; set; }
	}
}
