/*
 * A single string key and value pair for a user setting.
 */
namespace WelteRo.Models
{
	public partial class UserSetting
	{
		public string Key { get; set; }

		public string Value { get; set; }
	}
}
