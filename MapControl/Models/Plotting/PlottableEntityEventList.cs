using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using MapControl.Logic.Maps;
using WelteRo;
using WelteRo.Models;
using Xamarin.Forms.Maps;

namespace MapControl.Models.Plotting
{
    /// <summary>
    /// Plots a list of events (a trip's route, a vehicle trail or a single exception): a line
    /// through the events with a position and one pin per event. With more than one event the
    /// first pin is the start (S) and the last the end (E); the others show the heading.
    /// </summary>
    public class PlottableEntityEventList : PlottableEntityBase
    {
        public EventList EventList => Entity as EventList;

        /// <summary>
        /// Pins are labelled with the event time.
        /// </summary>
        public bool ShowLabels { get; set; } = true;

        /// <summary>
        /// Exception events get the exception icon, labelled with their type. On from the start
        /// for a single-exception list.
        /// </summary>
        public bool ShowExceptions { get; set; }

        internal PlottableEntityEventList(EventList eventList, ObjectPlotter objectPlotter) : base(eventList, objectPlotter)
        {
            ShowExceptions = eventList.IsSingleException;
        }

        private List<Event> PositionedEvents => EventList.Events.Where(e => e.Latitude.HasValue && e.Longitude.HasValue).ToList();

        private static Position GetPosition(Event theEvent) => new Position((double)theEvent.Latitude.Value, (double)theEvent.Longitude.Value);

        public override List<Position> GetEntityBounds()
        {
            return PositionedEvents.Select(GetPosition).ToList();
        }

        internal override void CreateMapObjects()
        {
            var events = PositionedEvents;
            for (var i = 0; i < events.Count; i++)
            {
                MapObjects.Pins.Add(CreatePin(events[i], i, events.Count));
            }
            if (events.Count > 1)
            {
                MapObjects.Lines.Add(new CustomPolyline { Positions = events.Select(GetPosition).ToList() });
            }
        }

        private CustomPin CreatePin(Event theEvent, int index, int count)
        {
            var isException = ShowExceptions && theEvent.IsException();
            var iconType = isException ? IconType.ExceptionRed
                : count > 1 && index == 0 ? IconType.S
                : count > 1 && index == count - 1 ? IconType.E
                : GetHeadingIconType(theEvent.Direction);
            return new CustomPin
            {
                Position = GetPosition(theEvent),
                IconType = iconType,
                Label = isException ? theEvent.EventType_Description
                    : ShowLabels ? UserDateHandler.GetUserDateString(theEvent.UtcTimestamp, Common.Constants.ShortTimeFormat) : null,
                IsCalloutInitialStateVisible = index == 0 && IsCalloutInitialStateVisible,
                Callout = new Callout(new List<CalloutTextLine>
                {
                    new CalloutTextLine { Label = Translations.Event, Value = theEvent.EventType_Description },
                    new CalloutTextLine { Label = Translations.Vehicle, Value = theEvent.Vehicle_Description },
                    new CalloutTextLine { Label = Translations.Registration, Value = theEvent.Vehicle_Registration },
                    new CalloutTextLine { Label = Translations.Time, Value = UserDateHandler.GetUserDateString(theEvent.UtcTimestamp, Common.Constants.DateTimeFormat) },
                    new CalloutTextLine { Label = Translations.Speed, Value = Math.Round(theEvent.Speed.GetValueOrDefault()) + " " + Translations.SpeedAbbreviation },
                    new CalloutTextLine { Label = Translations.Location, Value = theEvent.LocationDescription }
                }),
                RelatedObject = theEvent
            };
        }

        /// <summary>
        /// The arrow nearest the direction, e.g. 50 degrees gives Event045; no direction gives Event.
        /// </summary>
        private static IconType GetHeadingIconType(decimal? direction)
        {
            if (!direction.HasValue)
            {
                return IconType.Event;
            }
            var step = ((int)Math.Round((double)direction.Value / 15) % 24 + 24) % 24;
            return IconType.Event000 + step;
        }

        /// <summary>
        /// Draws this list's own objects again (e.g. after ShowLabels changed); related entities
        /// stay as they are.
        /// </summary>
        public void ReplotSelfOnly()
        {
            if (!IsPlotted)
            {
                return;
            }
            ObjectPlotter.RemoveMapObjectsFromMap(MapObjects);
            MapObjects = new MapObjects();
            CreateMapObjects();
            ObjectPlotter.PlotMapObjectsOnMap(MapObjects);
        }

        /// <summary>
        /// Replaces the event with the same id by the given one and draws its pin again with the
        /// callout open.
        /// </summary>
        public void ReplotEvent(Event theEvent)
        {
            var eventIndex = EventList.Events.FindIndex(e => e.Id == theEvent.Id);
            if (eventIndex < 0)
            {
                return;
            }
            EventList.Events[eventIndex] = theEvent;
            var pinIndex = MapObjects.Pins.FindIndex(p => (p.RelatedObject as Event)?.Id == theEvent.Id);
            if (pinIndex < 0 || !theEvent.Latitude.HasValue || !theEvent.Longitude.HasValue)
            {
                return;
            }
            var oldPin = MapObjects.Pins[pinIndex];
            var newPin = CreatePin(theEvent, pinIndex, MapObjects.Pins.Count);
            newPin.IsCalloutInitialStateVisible = true;
            MapObjects.Pins[pinIndex] = newPin;
            if (IsPlotted)
            {
                ObjectPlotter.RemovePinFromMap(oldPin);
                ObjectPlotter.AddPinToMap(newPin);
            }
        }

        /// <summary>
        /// Lists are the same when they hold the same events (by id) for the same purpose.
        /// </summary>
        public override bool EntityEqualsObject(IPlottableEntity otherObject)
        {
            return otherObject is EventList other
                && (ReferenceEquals(other, EventList)
                    || other.IsSingleException == EventList.IsSingleException
                    && other.IsVehicleTrail == EventList.IsVehicleTrail
                    && other.ParentTripId == EventList.ParentTripId
                    && other.Events.Select(e => e.Id).SequenceEqual(EventList.Events.Select(e => e.Id)));
        }

        /// <summary>
        /// The time and vehicle of the first event.
        /// </summary>
        public override (DateTime, Guid) GetParametersForTripSelection()
        {
            var firstEvent = EventList.Events.First();
            return (firstEvent.UtcTimestamp, firstEvent.Vehicle_Id);
        }

        public override void CopyPropertiesFromOther(PlottableEntityBase other)
        {
            base.CopyPropertiesFromOther(other);
            if (other is PlottableEntityEventList otherEventList)
            {
                ShowLabels = otherEventList.ShowLabels;
                ShowExceptions = otherEventList.ShowExceptions;
            }
        }
    }
}
