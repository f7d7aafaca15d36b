/*
 * Pairs one GeofenceEntryExit record with a list of Event objects.
 */
using System.Collections.Generic;


namespace WelteRo.Models
{
	public partial class GeofenceEntryExitWithEvents
	{
		public GeofenceEntryExit GeofenceEntryExit { get; set; }

		public System.Collections.Generic.List<Event> Events { get; set; }
	}
}
