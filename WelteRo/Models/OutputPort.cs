/*
 * Names one numbered output port of a vehicle or accessory, with a default description, an
 * optional one, and a Description field beside both.
 */
using System;


namespace WelteRo.Models
{
	public partial class OutputPort
	{
		public System.Guid? User_Id { get; set; }

		public System.Guid? Vehicle_Id { get; set; }

		public System.Guid? Accessory_Id { get; set; }

		public byte PortNo { get; set; }

		public string DefaultDescription { get; set; }

		public string OptionalDescription { get; set; }

		public string Description { get; set; }

		public System.DateTime? UtcLastModified { get; set; }
	}
}
