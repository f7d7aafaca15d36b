/*
 * Tracks one request to set a vehicle output port to a boolean State with a named Style. It moves
 * through up to five optional timestamps, from request to response, and carries an integer Status
 * with its description.
 */
using System;


namespace WelteRo.Models
{
	public partial class OutputControl
	{
		public int Id { get; set; }

		public System.Nullable<System.Guid> Vehicle_Id { get; set; }

		public string Vehicle_Description { get; set; }

		public System.Nullable<byte> PortNo { get; set; }

		public bool State { get; set; }

		public string Style { get; set; }

		public System.Nullable<System.DateTime> RequestUtcTimestamp { get; set; }

		public System.Nullable<System.DateTime> ExpireUtcTimestamp { get; set; }

		public System.Nullable<System.DateTime> ProcessUtcTimestamp { get; set; }

		public System.Nullable<System.DateTime> DeliverUtcTimestamp { get; set; }

		public System.Nullable<System.DateTime> ResponseUtcTimestamp { get; set; }

		/// <summary>
		/// Status is a plain int, and its text form is held separately in StatusDescription.
		/// </summary>
		public int Status { get; set; }

		public string StatusDescription { get; set; }

		public virtual Vehicle Vehicle { get; set; }
	}
}
