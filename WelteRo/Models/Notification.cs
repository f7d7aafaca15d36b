/*
 * A message record with a creation timestamp and an optional read timestamp, a template Id, text,
 * a priority flag and optional links to a vehicle, a place and a rule.
 */
using System;


namespace WelteRo.Models
{
	public partial class Notification
	{
		public int Id { get; set; }

		public System.DateTime UtcTimestamp { get; set; }

		/// <summary>
		/// A null value here means no read time has been set.
		/// </summary>
		public System.DateTime? ReadUtcTimestamp { get; set; }

		public System.Guid NotificationTemplate_Id { get; set; }

		public string Description { get; set; }

		public string Message { get; set; }

		public bool Priority { get; set; }

		public System.Guid? Vehicle_Id { get; set; }

		public string Vehicle_Description { get; set; }

		public System.Guid? Place_Id { get; set; }

		public System.Guid? Rule_Id { get; set; }

		public virtual Vehicle Vehicle { get; set; }

		public virtual Place Place { get; set; }
	}
}
