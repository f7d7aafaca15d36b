/*
 * Holds the latest status values for one vehicle: input and output status, driver key code and
 * driver, fuel level, battery voltage and timestamps, all nullable except the vehicle Id.
 */
using System;


namespace WelteRo.Models
{
	public partial class LastKnownDetail
	{
		public System.Guid? User_Id { get; set; }

		public System.Guid Vehicle_Id { get; set; }

		public int? InputStatus { get; set; }

		public short? OutputStatus { get; set; }

		public int? DriverKeyCode { get; set; }

		public System.Guid? Driver_Id { get; set; }

		public string Driver_Description { get; set; }

		public System.DateTime? UtcTimestamp { get; set; }

		public int? FuelLevel { get; set; }

		public int? BatteryVoltage { get; set; }

		public System.DateTime? LastKnownTripShutdownUtcTimestamp { get; set; }
	}
}
