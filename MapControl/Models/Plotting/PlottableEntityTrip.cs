/*
 * Wraps a Trip that draws no map objects of its own. Its bounds come only from its related events,
 * trip selection is unsupported, and equality is by Trip Id.
 */
using System;
using System.Collections.Generic;
using Common;
using MapControl.Logic.Maps;
using WelteRo.Models;
using Xamarin.Forms.Maps;

namespace MapControl.Models.Plotting
{
    public class PlottableEntityTrip : PlottableEntityBase
    {
        public Trip Trip => Entity as Trip;
        internal PlottableEntityTrip(Trip trip, ObjectPlotter objectPlotter) : base(trip, objectPlotter)
        {
            
        }

        /// <summary>
        /// Only related events count; the result is empty when there are none.
        /// </summary>
        public override List<Position> GetEntityBounds()
        {
            var bounds = new List<Position>();
            bounds.AddRange(RelatedEvents.GetBounds());
            return bounds;
        }

        /// <summary>
        /// Always throws NotSupportedException.
        /// </summary>
        public override (DateTime, Guid) GetParametersForTripSelection()
        {
            throw new NotSupportedException();
        }

        internal override void CreateMapObjects()
        {
        }

        public override bool EntityEqualsObject(IPlottableEntity otherObject)
        {
            var otherTrip = otherObject as Trip;
            return otherTrip != null && otherTrip.Id == Trip.Id;
        }
    }
}
