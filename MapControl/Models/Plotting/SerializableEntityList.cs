/*
 * Carries a root's alerts, event lists, last known positions, places and trips as plain lists. The
 * constructor starts each list empty so that InitFromSerializableEntityList can read them without
 * null checks.
 */
using System.Collections.Generic;
using MapControl.Logic.Maps;
using WelteRo.Models;

namespace MapControl.Models.Plotting
{
    public class SerializableEntityList
    {
        public SerializableEntityList()
        {
            EventLists = new List<EventList>();
            Alerts = new List<Alert>();
            Places = new List<Place>();
            Trips = new List<Trip>();
            LastKnownPositions = new List<LastKnownPosition>();
        }
        public List<EventList> EventLists { get; set; }

        public List<Alert> Alerts { get; set; }

        public List<Place> Places { get; set; }

        public List<Trip> Trips { get; set; }

        public List<LastKnownPosition> LastKnownPositions { get; set; }
    }
}
