/*
 * A period start time paired with a double distance value.
 */
using System;


namespace WelteRo.Models
{
	public partial class TripDistance
	{
		public System.DateTime PeriodStart { get; set; }

		public double Value { get; set; }
	}
}
