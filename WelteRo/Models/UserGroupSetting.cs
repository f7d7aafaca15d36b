/*
 * A string key-value setting tied to an optional user group and an optional user.
 */
using System;


namespace WelteRo.Models
{
	public partial class UserGroupSetting
	{
		public System.Guid? User_Id { get; set; }

		public System.Guid? UserGroup_Id { get; set; }

		public string Key { get; set; }

		public string Value { get; set; }
	}
}
