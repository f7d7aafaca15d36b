/*
 * A language entry keyed by a string code, flagged as supported and as right-to-left.
 */
using System;


namespace WelteRo.Models
{
	public partial class Language
	{
		public System.Guid? User_Id { get; set; }

		public string Code { get; set; }

		public string Description { get; set; }

		public bool Supported { get; set; }

		public bool RightToLeft { get; set; }
	}
}
