/*
 * Holds the latest position report for one vehicle: a timestamp, optional coordinates, speed,
 * direction and distance, and the event type with its map marker. It also carries the Vehicle
 * object and a Trail list of Event objects, and it implements IPlottableEntity.
 */
using System;
using System.Collections.Generic;
using Common;


namespace WelteRo.Models
{
	public partial class LastKnownPosition : IPlottableEntity
	{
		public System.Nullable<System.Guid> User_Id { get; set; }

		public System.Guid Vehicle_Id { get; set; }

		public string Vehicle_Description { get; set; }

		public System.DateTime UtcTimestamp { get; set; }

		/// <summary>
		/// Latitude and Longitude are nullable even though UtcTimestamp is not, so a record can
		/// exist without coordinates.
		/// </summary>
		public System.Nullable<decimal> Latitude { get; set; }

		public System.Nullable<decimal> Longitude { get; set; }

		public string LocationDescription { get; set; }

		public System.Nullable<decimal> Speed { get; set; }

		public System.Nullable<decimal> Direction { get; set; }

		public System.Guid EventType_Id { get; set; }

		public string EventType_Description { get; set; }

		public System.Nullable<byte> EventType_MapMarker { get; set; }

		public System.Nullable<int> VehicleIcon { get; set; }

		public System.Nullable<decimal> Distance { get; set; }

		public System.Nullable<int> DriverKeyCode { get; set; }

		public System.Nullable<System.DateTime> UtcLastModified { get; set; }

		public Vehicle Vehicle { get; set; }

		public List<Event> Trail { get; set; }
	}
}
