/*
 * Wraps one Alert for the map. Its bounds hold the alert's position when both coordinates are set.
 * CreateMapObjects, which the base class runs before plotting, turns each bound into an orange
 * alert pin. That pin's callout lists the event, the vehicle, the time (through UserDateHandler),
 * the speed and the location. Equality is by alert id against a bare Alert, and trip selection
 * uses the alert's event time and vehicle.
 */
using System;
using System.Collections.Generic;
using Common;
using MapControl.Logic.Maps;
using WelteRo.Models;
using Xamarin.Forms.Maps;

namespace MapControl.Models.Plotting
{
    /// <summary>
    /// Plots an alert as one pin at the alert's event position.
    /// </summary>
    public class PlottableEntityAlert : PlottableEntityBase
    {
        public Alert Alert => Entity as Alert;

        internal PlottableEntityAlert(Alert alert, ObjectPlotter objectPlotter) : base(alert, objectPlotter)
        {
        }

        public override List<Position> GetEntityBounds()
        {
            var bounds = new List<Position>();
            // An alert missing either coordinate gives an empty list, so it gets no pin and
            // fitting or centring on it passes an empty list.
            if (Alert.Latitude.HasValue && Alert.Longitude.HasValue)
            {
                bounds.Add(new Position((double)Alert.Latitude.Value, (double)Alert.Longitude.Value));
            }
            return bounds;
        }

        internal override void CreateMapObjects()
        {
            foreach (var position in GetEntityBounds())
            {
                // A missing speed shows as 0; e.g. 57.6 shows as 58 followed by the speed
                // abbreviation.
                MapObjects.Pins.Add(new CustomPin
                {
                    Position = position,
                    IconType = IconType.AlertOrange,
                    Label = Alert.EventType_Description,
                    IsCalloutInitialStateVisible = IsCalloutInitialStateVisible,
                    Callout = new Callout(new List<CalloutTextLine>
                    {
                        new CalloutTextLine { Label = Translations.Event, Value = Alert.EventType_Description },
                        new CalloutTextLine { Label = Translations.Vehicle, Value = Alert.Vehicle_Description },
                        new CalloutTextLine { Label = Translations.Time, Value = UserDateHandler.GetUserDateString(Alert.EventUtcTimestamp, Common.Constants.DateTimeFormat) },
                        new CalloutTextLine { Label = Translations.Speed, Value = Math.Round(Alert.Speed.GetValueOrDefault()) + " " + Translations.SpeedAbbreviation },
                        new CalloutTextLine { Label = Translations.Location, Value = Alert.LocationDescription }
                    }),
                    RelatedObject = Alert
                });
            }
        }

        public override bool EntityEqualsObject(IPlottableEntity otherObject)
        {
            // Compares against a bare Alert, not another plottable wrapper; any other entity type
            // gives false.
            return otherObject is Alert otherAlert && otherAlert.Id == Alert.Id;
        }

        public override (DateTime, Guid) GetParametersForTripSelection()
        {
            return (Alert.EventUtcTimestamp, Alert.Vehicle_Id);
        }
    }
}
