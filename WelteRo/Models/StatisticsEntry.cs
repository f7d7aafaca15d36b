/*
 * One statistics data point: a date-time and a double value.
 */
using System;


namespace WelteRo.Models
{
	public partial class StatisticsEntry
	{
		public System.DateTime DateTime { get; set; }

		public double Value { get; set; }
	}
}
