/*
 * Per-vehicle usage figures: computed and device odometer readings, with per-day predictions for
 * engine seconds and odometer.
 */
using System;


namespace WelteRo.Models
{
	public partial class UsageStatistics
	{
		public System.Guid? User_Id { get; set; }

		public System.Guid? Vehicle_Id { get; set; }

		public int ComputedOdometer { get; set; }

		public int DeviceOdometer { get; set; }

		public int EngineSecondsPerDayPrediction { get; set; }

		public int OdometerPerDayPrediction { get; set; }
	}
}
