/*
 * A named output style with a signal string and an optional sort order.
 */
using System;


namespace WelteRo.Models
{
	public partial class OutputStyle
	{
		public System.Guid? User_Id { get; set; }

		public System.Guid Id { get; set; }

		public string Description { get; set; }

		public string Signal { get; set; }

		public int? Order { get; set; }
	}
}
