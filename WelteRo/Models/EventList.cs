using System.Collections.Generic;
using Common;

namespace WelteRo.Models
{
    /// <summary>
    /// Events plotted together: a trip's route (ParentTripId), a vehicle's trail or one exception.
    /// Saved and restored as JSON with the main map.
    /// </summary>
    public class EventList : IPlottableEntity
    {
        public EventList() : this(new List<Event>())
        {
        }

        public EventList(List<Event> events)
        {
            Events = events;
        }

        public List<Event> Events { get; set; }

        public long? ParentTripId { get; set; }

        public bool IsSingleException { get; set; }

        public bool IsVehicleTrail { get; set; }
    }
}
