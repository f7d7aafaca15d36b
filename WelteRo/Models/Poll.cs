/*
 * Records one poll request sent for a vehicle: its status, request time, and optional expiry,
 * processing, delivery and response times. It also holds the returned event with position,
 * location text, speed, direction and map marker, all of them nullable.
 */
using System;


namespace WelteRo.Models
{
	public partial class Poll
	{
		public int Id { get; set; }

		public System.Guid User_Id { get; set; }

		public System.Guid Vehicle_Id { get; set; }

		public int Status { get; set; }

		public string StatusDescription { get; set; }

		/// <summary>
		/// This is the only timestamp that is not nullable, so every poll carries a request time.
		/// </summary>
		public System.DateTime RequestUtcTimestamp { get; set; }

		public System.Nullable<System.DateTime> ExpireUtcTimestamp { get; set; }

		public System.Nullable<System.DateTime> ProcessUtcTimestamp { get; set; }

		public System.Nullable<System.DateTime> DeliverUtcTimestamp { get; set; }

		public System.Nullable<System.DateTime> ResponseUtcTimestamp { get; set; }

		public System.Nullable<long> Event_Id { get; set; }

		public string Event_Description { get; set; }

		public System.Nullable<decimal> Latitude { get; set; }

		public System.Nullable<decimal> Longitude { get; set; }

		public string LocationDescription { get; set; }

		public System.Nullable<decimal> Speed { get; set; }

		public System.Nullable<decimal> Direction { get; set; }

		public System.Nullable<byte> MapMarker { get; set; }

		public virtual Vehicle Vehicle { get; set; }
	}
}
