/*
 * Wraps one vehicle's last known position as a plottable map entity. GetEntityBounds and
 * CreateMapObjects both skip the entity when latitude or longitude is missing. When coordinates
 * are present, CreateMapObjects builds a single clustered vehicle pin with a callout and bottom
 * status icons and adds it to MapObjects. Entities are matched by vehicle id, so a newer position
 * for the same vehicle is treated as the same entity.
 */
using Common;
using MapControl.Logic.Maps;
using WelteRo;
using WelteRo.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace MapControl.Models.Plotting
{
    public class PlottableEntityLastKnownPosition : PlottableEntityBase
    {
        public LastKnownPosition LastKnownPosition
        {
            get
            {
                // The `as` cast yields null if the base holds an entity of another type.
                return Entity as LastKnownPosition;
            }
        }
        internal PlottableEntityLastKnownPosition(LastKnownPosition entity, ObjectPlotter objectPlotter) : base(entity, objectPlotter)
        {
            // FlatCopyFromOtherList reads this flag, so a flat copy brings over this entity's
            // properties but not its nested lists.
            ShouldNestedElementsBePartOfFlatCopy = false;

        }

        /// <summary>
        /// Returns a one-element list when both coordinates are set and an empty list otherwise, so
        /// bounds fitting ignores positions without coordinates.
        /// </summary>
        public override List<Position> GetEntityBounds()
        {
            var positions = new List<Position>();
            if (LastKnownPosition.Latitude.HasValue && LastKnownPosition.Longitude.HasValue)
            {
                positions.Add(new Position((double)LastKnownPosition.Latitude.Value, (double)LastKnownPosition.Longitude.Value));
            }
            return positions;
        }

        internal override void CreateMapObjects()
        {
            var thisPosition = LastKnownPosition;
            if (!thisPosition.Latitude.HasValue || !thisPosition.Longitude.HasValue)
            {
                return;
            }
            var customPin = new CustomPin { IconType = IconType.Vehicle };


            customPin.Position = new Position((double) thisPosition.Latitude.Value, (double) thisPosition.Longitude.Value);
            customPin.Clusterize = true;
            customPin.MinZoomLevel = 0;
            customPin.ShowCircle = true;
            customPin.IsCalloutInitialStateVisible = IsCalloutInitialStateVisible;
            var calloutTextLines = new List<CalloutTextLine>
            {
                new CalloutTextLine { Label = Translations.Vehicle, Value = thisPosition.Vehicle_Description }
            };
            calloutTextLines.Add(new CalloutTextLine { Label = Translations.Registration, Value = thisPosition.Vehicle?.Registration });
            calloutTextLines.Add(new CalloutTextLine { Label = Translations.LastEvent, Value = thisPosition.EventType_Description });
            calloutTextLines.Add(new CalloutTextLine { Label = Translations.Time, Value = UserDateHandler.GetUserDateString(thisPosition.UtcTimestamp, Common.Constants.DateTimeFormat) });
            // A null speed shows as 0, and Math.Round uses banker's rounding by default, so 2.5
            // shows as 2 and 3.5 shows as 4.
            calloutTextLines.Add(new CalloutTextLine { Label = Translations.Speed, Value = Math.Round(thisPosition.Speed.GetValueOrDefault()) + " " + Translations.SpeedAbbreviation});
            calloutTextLines.Add(new CalloutTextLine { Label = Translations.Location, Value = thisPosition.LocationDescription });
            customPin.Callout = new Callout(calloutTextLines);
            customPin.AnchorY = 0.5f;
            customPin.ZIndex = Constants.ZIndexLastKnownPosition;
            customPin.Label = thisPosition.Vehicle_Description;

            customPin.RelatedObject = Entity;
            customPin.RelatedObjectId = thisPosition.Vehicle_Id;

            // A missing Vehicle shows the ignition-off icon rather than failing.
            customPin.BottomIcons.Add(thisPosition.Vehicle != null && thisPosition.Vehicle.IgnitionOn ? IconType.IgnitionOn : IconType.IgnitionOff);
            // A timestamp later than the current UTC time gives a negative age, so neither age
            // icon is added.
            var ageInMinutes = (DateTime.UtcNow - thisPosition.UtcTimestamp).TotalMinutes;
            // The two age bands do not overlap. For example, 30 minutes gets the 15-minute icon,
            // 720 minutes or more (12 hours) gets the 12-hour icon, and under 15 minutes gets
            // neither.
            if (ageInMinutes >= 15 && ageInMinutes < 720)
            {
                customPin.BottomIcons.Add(IconType.PositionOld15Min);
            }
            if (ageInMinutes >= 720)
            {
                customPin.BottomIcons.Add(IconType.PositionOld12H);
            }
            if (thisPosition.IsException())
            {
                customPin.BottomIcons.Add(IconType.Exception);
            }
            MapObjects.Pins.Add(customPin);
        }

        public override bool EntityEqualsObject(IPlottableEntity otherObject)
        {
            // Only the vehicle id is compared, not the timestamp or the coordinates.
            return otherObject is LastKnownPosition lastKnownPosition
                && lastKnownPosition.Vehicle_Id == LastKnownPosition.Vehicle_Id;
        }
    }
}
