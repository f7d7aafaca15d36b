/*
 * Describes one vehicle's stay at a place as a pair of fixes: an entry with position, timestamp
 * and the event that recorded it, and an exit whose every field is nullable, so a row can hold
 * entry data with no exit data. Descriptions sit beside the Ids in flat form, and the class can be
 * passed wherever an IPlottableEntity is expected.
 */
using System;
using Common;


namespace WelteRo.Models
{
	public partial class GeofenceEntryExit : IPlottableEntity
	{
		public System.Guid? User_Id { get; set; }

		public int Id { get; set; }

		public System.Guid Vehicle_Id { get; set; }

		public string Vehicle_Description { get; set; }

		public System.Guid Place_Id { get; set; }

		public string Place_Description { get; set; }

		public System.DateTime EntryUtcTimestamp { get; set; }

		public decimal EntryLatitude { get; set; }

		public decimal EntryLongitude { get; set; }

		/// <summary>
		/// The entry event Id is a non-nullable long, so every row carries one, while the exit
		/// counterpart below is a long? that can be missing.
		/// </summary>
		public long EntryEvent_Id { get; set; }

		public byte? EntryEvent_MapMarker { get; set; }

		public decimal? EntryEvent_Speed { get; set; }

		public decimal? EntryEvent_Direction { get; set; }

		public int? EntryEvent_Odometer { get; set; }

		public int? EntryEvent_DriverKeyCode { get; set; }

		public System.Guid? EntryEventType_Id { get; set; }

		public string EntryEventType_Description { get; set; }

		public System.DateTime? ExitUtcTimestamp { get; set; }

		public decimal? ExitLatitude { get; set; }

		public decimal? ExitLongitude { get; set; }

		public long? ExitEvent_Id { get; set; }

		public byte? ExitEvent_MapMarker { get; set; }

		public decimal? ExitEvent_Speed { get; set; }

		public decimal? ExitEvent_Direction { get; set; }

		public int? ExitEvent_Odometer { get; set; }

		public int? ExitEvent_DriverKeyCode { get; set; }

		public System.Guid? ExitEventType_Id { get; set; }

		public string ExitEventType_Description { get; set; }

		public int? Duration { get; set; }

		public virtual Vehicle Vehicle { get; set; }
		public virtual Place Place { get; set; }
		public virtual Event EntryEvent { get; set; }
		public virtual Event ExitEvent { get; set; }
	}
}
