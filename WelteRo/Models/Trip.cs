/*
 * Describes one trip of a vehicle: start and end times, distance, optional duration, start and end
 * coordinates with location text, exception counts, maximum speed, and the unit, vehicle and
 * driver it belongs to. It implements IPlottableEntity and carries the display flags ShowLabels
 * and IsFakeUnfinished.
 */
using System;
using Common;


namespace WelteRo.Models
{
	public partial class Trip : IPlottableEntity
	{
		public System.Nullable<System.Guid> User_Id { get; set; }

		public long Id { get; set; }

		public System.DateTime StartUtcTimestamp { get; set; }

		public System.DateTime EndUtcTimestamp { get; set; }

		public decimal Distance { get; set; }

		public System.Nullable<int> Duration { get; set; }

		public System.Nullable<int> DriverKeyCode { get; set; }

		public System.Nullable<int> TripIdentifier { get; set; }

		public System.Nullable<bool> IsBusiness { get; set; }

		public System.Nullable<decimal> StartLatitude { get; set; }

		public System.Nullable<decimal> StartLongitude { get; set; }

		public string StartLocationDescription { get; set; }

		/// <summary>
		/// The HasValue flags are separate settable bools rather than values worked out from the
		/// strings, so they can disagree with them.
		/// </summary>
		public bool StartLocationDescriptionHasValue { get; set; }

		public System.Nullable<decimal> EndLatitude { get; set; }

		public System.Nullable<decimal> EndLongitude { get; set; }

		public string EndLocationDescription { get; set; }

		public bool EndLocationDescriptionHasValue { get; set; }

		public int NumberOfExceptions { get; set; }

		public int NumberOfDriverBehaviourExceptions { get; set; }

		public decimal MaxSpeed { get; set; }

		public System.Nullable<System.DateTime> UtcLastModified { get; set; }

		public System.Guid Unit_Id { get; set; }

		public string Unit_Description { get; set; }

		public System.Guid Vehicle_Id { get; set; }

		public string Vehicle_Description { get; set; }

		public string Vehicle_Registration { get; set; }

		/// <summary>
		/// Driver_Id is nullable while Unit_Id and Vehicle_Id are not, so a trip can have no
		/// driver.
		/// </summary>
		public System.Nullable<System.Guid> Driver_Id { get; set; }

		public string Driver_Description { get; set; }

		public bool ShowLabels { get; set; }

		public bool IsFakeUnfinished { get; set; }
	}
}
