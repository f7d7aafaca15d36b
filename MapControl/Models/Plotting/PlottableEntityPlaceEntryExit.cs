/*
 * Wraps a geofence entry/exit record that draws nothing itself. Its bounds are the union of its
 * related events' and places' bounds, and it exposes the entry time and vehicle for trip
 * selection.
 */
using System;
using System.Collections.Generic;
using Common;
using MapControl.Logic.Maps;
using WelteRo.Models;
using Xamarin.Forms.Maps;

namespace MapControl.Models.Plotting
{
    public class PlottableEntityPlaceEntryExit: PlottableEntityBase
    {

        private GeofenceEntryExit EntryExit => Entity as GeofenceEntryExit;
        internal PlottableEntityPlaceEntryExit(GeofenceEntryExit geofenceEntryExit,
            ObjectPlotter objectPlotter) : base(geofenceEntryExit, objectPlotter)
        {
            
        }

        /// <summary>
        /// Collects bounds from related events first, then related places; the result is empty when
        /// both lists are empty.
        /// </summary>
        public override List<Position> GetEntityBounds()
        {
            var bounds = new List<Position>();
            bounds.AddRange(RelatedEvents.GetBounds());
            bounds.AddRange(RelatedPlaces.GetBounds());
            return bounds;
        }

        /// <summary>
        /// Draws nothing of its own; what shows on the map comes from the related entity lists.
        /// </summary>
        internal override void CreateMapObjects()
        {
        }

        public override bool EntityEqualsObject(IPlottableEntity otherObject)
        {
            var otherGeofenceEntryExit = otherObject as GeofenceEntryExit;
            return otherGeofenceEntryExit != null && otherGeofenceEntryExit.Id == EntryExit.Id;
        }

        public override (DateTime, Guid) GetParametersForTripSelection()
        {
            return (EntryExit.EntryUtcTimestamp, EntryExit.Vehicle_Id);
        }
    }
}
