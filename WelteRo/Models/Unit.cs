/*
 * A described unit with an optional user group Id and an assigned flag.
 */
using System;


namespace WelteRo.Models
{
	public partial class Unit
	{
		public System.Guid Id { get; set; }

		public string Description { get; set; }

		public System.Nullable<System.Guid> UserGroup_Id { get; set; }

		public bool IsAssigned { get; set; }
	}
}
