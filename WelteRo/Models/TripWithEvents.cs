/*
 * Pairs a Trip with its list of Event objects and five display flags covering exceptions, alerts,
 * startup and shutdown, and the second and last events.
 */
using System.Collections.Generic;


namespace WelteRo.Models
{
	public partial class TripWithEvents
	{
		public Trip Trip { get; set; }

		public System.Collections.Generic.List<Event> Events { get; set; }

		public bool ShowExceptions { get; set; }

		public bool ShowAlerts { get; set; }

		public bool HideTripStartupAndShutdown { get; set; }

		public bool ShowSecondEventAlways { get; set; }

		public bool ShowLastEventAlways { get; set; }
	}
}
