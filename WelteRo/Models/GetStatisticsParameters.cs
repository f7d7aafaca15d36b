/*
 * Carries the filters for a statistics request: optional vehicle, vehicle group, place and place
 * group Ids, free-text type and granularity strings, a UTC date range and a UTC offset.
 */
using System;


namespace WelteRo.Models
{
	public partial class GetStatisticsParameters
	{
		public System.Guid? Vehicle_Id { get; set; }

		public System.Guid? VehicleGroup_Id { get; set; }

		public System.Guid? Place_Id { get; set; }

		public System.Guid? PlaceGroup_Id { get; set; }

		public string StatisticsType { get; set; }

		public string Granularity { get; set; }

		public System.DateTime UtcDateStart { get; set; }

		public System.DateTime UtcDateEnd { get; set; }

		public short UtcOffset { get; set; }
	}
}
