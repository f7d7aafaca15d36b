/*
 * Exercises ObjectPlotter and its plottable entities against a CustomMap, checking which pins,
 * lines, circles and polygons each kind of object produces and what reaches the renderer. Each
 * test gets a fresh plotter and map from the constructor, with a RecordingRenderer attached so
 * camera fits and centrings can be read back as position lists. Objects are wrapped with
 * CreatePlottableEntity, optionally under a parent entity, then drawn with Plot or a batch plot.
 * Replotting, removing, fitting, focusing and saving to JSON and back all act on those entities. A
 * Position takes latitude first, while place WKT lists longitude first.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Common;
using MapControl.Interfaces;
using MapControl.Logic.Maps;
using MapControl.Models.Plotting;
using Newtonsoft.Json;
using WelteRo.Models;
using Xamarin.Forms.Maps;
using Xunit;

namespace MapControl.Tests
{
    /// <summary>
    /// Stands in for the platform renderer: records the camera calls the map hands it.
    /// </summary>
    internal class RecordingRenderer : IRendererFunctions
    {
        /// <summary>
        /// Holds one entry per fit call. Each entry is a ToList copy, so later changes to the
        /// caller's list do not alter what was recorded.
        /// </summary>
        public List<List<Position>> Fits { get; } = new List<List<Position>>();
        public List<List<Position>> Centers { get; } = new List<List<Position>>();

        public void FitMapRegionToPositions(List<Position> positions, bool animate = false, int padding = 0) => Fits.Add(positions.ToList());
        public void CenterMapRegionToPositions(IEnumerable<Position> positions, bool animate = false) => Centers.Add(positions.ToList());
        /// <summary>
        /// Callout queries always answer false, and hiding a callout does nothing.
        /// </summary>
        public void HideCallout() { }
        public bool GetIsCalloutShown(Guid relatedObjectId) => false;
    }

    public class PlottingTests
    {
        /// <summary>
        /// Static, so every event built by NewEvent and every other test object share one vehicle.
        /// </summary>
        private static readonly Guid VehicleId = Guid.NewGuid();
        private readonly ObjectPlotter _plotter = new ObjectPlotter(new Position(50, 10), new Position(40, 20));
        private readonly CustomMap _map;
        private readonly RecordingRenderer _renderer = new RecordingRenderer();

        public PlottingTests()
        {
            // The renderer is attached right after InitMap, before any plot or fit, so every fit
            // and centre call a test makes is recorded.
            _map = _plotter.InitMap();
            ((IMapFunctions)_map).SetRenderer(_renderer);
        }

        /// <summary>
        /// Timestamps are 08:00 plus id minutes, so event 1 reads 08:01, and each description is
        /// "type " followed by the id.
        /// </summary>
        private static Event NewEvent(long id, double latitude, double longitude, decimal? direction = null, Guid? eventType = null) => new Event
        {
            Id = id, Latitude = (decimal)latitude, Longitude = (decimal)longitude, Direction = direction,
            EventType_Id = eventType ?? Guid.NewGuid(), EventType_Description = "type " + id,
            UtcTimestamp = new DateTime(2026, 1, 1, 8, 0, 0).AddMinutes(id), Vehicle_Id = VehicleId
        };

        /// <summary>
        /// Every place gets the same bounds whatever its WKT (top 2, left 1, bottom 0, right 3),
        /// which is why the focus test expects the corners (2,1) and (0,3).
        /// </summary>
        private static Place NewPlace(string wkt, double buffer) => new Place
        {
            Id = Guid.NewGuid(), Description = "Depot", Geometry = wkt, Buffer = buffer, Color = 0xFF336699,
            TopLatitude = 2, LeftLongitude = 1, BottomLatitude = 0, RightLongitude = 3, CenterLatitude = 1, CenterLongitude = 2
        };

        /// <summary>
        /// A trip with four events, the third an exception, plotted as PlotHelper does: the
        /// exception as its own single-exception child, batch plotted, then the trip.
        /// </summary>
        private (Trip, PlottableEntityBase) PlotTripWithException()
        {
            var trip = new Trip { Id = 7, Vehicle_Id = VehicleId };
            var events = new List<Event>
            {
                NewEvent(1, 45, 11), NewEvent(2, 45, 12, 95), NewEvent(3, 45, 13, 90, Constants.AllExceptions[0]), NewEvent(4, 46, 13)
            };
            // The trip entity is created first so that the event list can become its child.
            var plottedTrip = _plotter.CreatePlottableEntity(trip);
            var eventList = (PlottableEntityEventList)_plotter.CreatePlottableEntity(new EventList(events) { ParentTripId = trip.Id }, plottedTrip);
            // This list holds only the third event and becomes a child of the event list.
            var exception = new EventList { IsSingleException = true };
            exception.Events.Add(events[2]);
            _plotter.CreatePlottableEntity(exception, eventList);
            // The batch plot draws the exception child's pin in one change, and plotting the trip
            // then adds the line and the four event pins in another.
            eventList.BatchPlotRelatedEntities();
            plottedTrip.Plot();
            return (trip, plottedTrip);
        }

        [Fact]
        public void LastKnownPositionIsOneClusteredVehiclePinWithStateIcons()
        {
            var position = new LastKnownPosition
            {
                Vehicle_Id = VehicleId, Vehicle_Description = "Van 1", Latitude = 45.5m, Longitude = 12.25m,
                UtcTimestamp = DateTime.UtcNow.AddMinutes(-20), EventType_Id = Constants.AllExceptions[0],
                Vehicle = new Vehicle { IgnitionOn = true }
            };

            _plotter.CreatePlottableEntity(position).Plot();

            // One pin carries the whole state: a vehicle icon with bottom icons in the order key,
            // clock, exception, and clustering switched on.
            var pin = Assert.Single(_map.Pins);
            Assert.Equal(new Position(45.5, 12.25), pin.Position);
            Assert.Equal("Van 1", pin.Label);
            Assert.Equal(IconType.Vehicle, pin.IconType);
            Assert.Equal(new[] { IconType.KeyBoltGreen32, IconType.ClockOrange32, IconType.ExceptionRed }, pin.BottomIcons);
            Assert.True(pin.Clusterize);
            Assert.Same(position, pin.RelatedObject);
            Assert.Empty(_map.Lines);
        }

        [Fact]
        public void CirclePlaceIsACircleWithALabelPin()
        {
            _plotter.CreatePlottableEntity(NewPlace("POINT (12 45)", 0.2)).Plot();

            var circle = Assert.Single(_map.Circles);
            Assert.Equal(new Position(45, 12), circle.Center);
            // A buffer of 0.2 becomes a radius of 20000 m, compared to six decimals.
            Assert.Equal(20000, circle.Radius, 6);
            var pin = Assert.Single(_map.Pins);
            Assert.Equal("Depot", pin.Label);
            Assert.Equal(IconType.None, pin.IconType);
            // The label pin has no icon and sits on the circle's centre.
            Assert.Equal(circle.Center, pin.Position);
        }

        [Fact]
        public void PolygonPlaceIsAPolygonWithAPinAtTheCenter()
        {
            _plotter.CreatePlottableEntity(NewPlace("POLYGON ((1 0, 3 0, 3 2, 1 2, 1 0))", 0)).Plot();

            var polygon = Assert.Single(_map.Polygons);
            // WKT x 3, y 2 becomes latitude 2, longitude 3, and the closed ring keeps all five
            // coordinates.
            Assert.Equal(new Position(2, 3), polygon.Coordinates[2]);
            Assert.Equal(5, polygon.Coordinates.Count);
            // The single pin lands at latitude 1, longitude 2, the middle of the ring.
            Assert.Equal(new Position(1, 2), Assert.Single(_map.Pins).Position);
            Assert.Empty(_map.Circles);
        }

        [Fact]
        public void CorridorIsACircleAtEachPointAndARectanglePerSegment()
        {
            _plotter.CreatePlottableEntity(NewPlace("LINESTRING (1 0, 2 0, 2 1)", 0.2)).Plot();

            // Three points give three circles, and two segments give two polygons.
            Assert.Equal(3, _map.Circles.Count);
            // With the same buffer of 0.2, each corridor circle gets 10000 m, half the 20000 m
            // radius of a circle place.
            Assert.All(_map.Circles, c => Assert.Equal(10000, c.Radius, 6));
            Assert.Equal(2, _map.Polygons.Count);
            // The first segment runs east along the equator: its corners lie 10 km north and
            // south of the segment's ends.
            var corners = _map.Polygons[0].Coordinates;
            // Converts 10 km into degrees of arc: 10 divided by the earth radius in km, times
            // 180/π. On the equator this is also the offset in latitude.
            var tenKmInDegrees = 10 / (GmsSphericalUtil.EarthRadius / 1000) * 180 / Math.PI;
            Assert.Equal(tenKmInDegrees, corners[0].Latitude, 6);
            Assert.Equal(-tenKmInDegrees, corners[1].Latitude, 6);
            // Corners 0 and 1 lie at the segment's start longitude 1, and corner 2 lies at its end
            // longitude 2.
            Assert.Equal(1, corners[0].Longitude, 6);
            Assert.Equal(2, corners[2].Longitude, 6);
            Assert.Single(_map.Pins);
        }

        [Fact]
        public void TripIsALineThroughItsEventsWithStartEndHeadingAndExceptionPins()
        {
            var changes = new List<NotifyCollectionChangedEventArgs>();
            // Records each Pins change, to count how many pins arrive with each notification.
            _map.Pins.CollectionChanged += (s, e) => changes.Add(e);

            PlotTripWithException();

            var line = Assert.Single(_map.Lines);
            Assert.Equal(new[] { new Position(45, 11), new Position(45, 12), new Position(45, 13), new Position(46, 13) }, line.Positions);
            // The exception pin from the batch plot comes first. It is followed by the start pin
            // S, heading pins for event 2 (direction 95) and event 3 (direction 90), both shown as
            // Event090, and the end pin E.
            Assert.Equal(new[] { IconType.ExceptionRed, IconType.S, IconType.Event090, IconType.Event090, IconType.E },
                _map.Pins.Select(p => p.IconType));
            Assert.Equal("type 3", _map.Pins[0].Label);
            // The start pin is labelled with its event's time, 08:00 plus one minute.
            Assert.Equal("08:01", _map.Pins[1].Label);
            // Each plot reaches the renderer as one Add holding all its pins.
            Assert.Equal(new[] { 1, 4 }, changes.Select(c => c.NewItems.Count));
        }

        [Fact]
        public void HidingLabelsReplotsTheEventPinsWithoutLabels()
        {
            var (_, plottedTrip) = PlotTripWithException();
            // The trip's only related entity is the event list made in PlotTripWithException.
            var eventList = (PlottableEntityEventList)plottedTrip.RelatedEvents.Entities.Single();

            eventList.ShowLabels = false;
            // After the replot the event pins have no labels, while the exception child keeps its
            // label and the trip keeps its one line; there are still 5 pins.
            eventList.ReplotSelfOnly();

            Assert.Equal(5, _map.Pins.Count);
            Assert.Equal(new[] { "type 3", null, null, null, null }, _map.Pins.Select(p => p.Label));
            Assert.Single(_map.Lines);
        }

        [Fact]
        public void ReplottingAnEventShowsItsNewCalloutOnce()
        {
            var (_, plottedTrip) = PlotTripWithException();
            var eventList = (PlottableEntityEventList)plottedTrip.RelatedEvents.Entities.Single();
            var updated = NewEvent(2, 45, 12, 95);
            updated.LocationDescription = "Main street";

            // The event with Id 2 takes the stored one's place at index 1. Its pin is redrawn with
            // the callout set to show at once, its last line being the new location description.
            eventList.ReplotEvent(updated);

            Assert.Equal(5, _map.Pins.Count);
            var pin = Assert.Single(_map.Pins, p => p.RelatedObject == updated);
            Assert.True(pin.IsCalloutInitialStateVisible);
            Assert.Equal("Main street", pin.Callout.TextLines.Last().Value);
            Assert.Same(updated, eventList.EventList.Events[1]);
        }

        [Fact]
        public void RemovingAnEntityTakesItAndItsRelatedObjectsOffTheMap()
        {
            var place = NewPlace("POINT (12 45)", 0.2);
            _plotter.CreatePlottableEntity(place).Plot();
            var (trip, _) = PlotTripWithException();

            // Removing the trip takes its line, its pins and its related entities off the map,
            // while the place plotted earlier keeps its circle and pin.
            _plotter.PlottableEntities.RemoveObjectFromMap(trip);

            Assert.Same(place, Assert.Single(_map.Pins).RelatedObject);
            Assert.Single(_map.Circles);
            Assert.Empty(_map.Lines);
            Assert.Empty(_plotter.PlottableEntities.RelatedTrips.Entities);
        }

        [Fact]
        public void FittingHandsTheEntityBoundsToTheRenderer()
        {
            var (_, plottedTrip) = PlotTripWithException();
            var alert = new Alert { Id = 3, Latitude = 47, Longitude = 14, Vehicle_Id = VehicleId };
            // The alert is plotted as a child of the trip.
            _plotter.CreatePlottableEntity(alert, plottedTrip).Plot();

            // Three fits in this order: the alert alone, then the trip with its related entities
            // including the alert, then all related entities from the root.
            _plotter.FitAndZoomToObject(alert);
            plottedTrip.FitAndZoom(true);
            _plotter.PlottableEntities.FitAndZoomToRelatedEntities();

            Assert.Equal(new[] { new Position(47, 14) }, _renderer.Fits[0]);
            Assert.Contains(new Position(47, 14), _renderer.Fits[1]);
            Assert.Contains(new Position(45, 11), _renderer.Fits[1]);
            // Compared as distinct, sorted positions, so repeats or a different order do not
            // matter.
            Assert.Equal(_renderer.Fits[1].Distinct().OrderBy(p => p.Latitude).ThenBy(p => p.Longitude),
                _renderer.Fits[2].Distinct().OrderBy(p => p.Latitude).ThenBy(p => p.Longitude));
        }

        [Fact]
        public void FocusCentersOnTheEntityAndOpensItsCallout()
        {
            var place = NewPlace("POINT (12 45)", 0.2);
            _plotter.CreatePlottableEntity(place).Plot();

            // With focus on, the place's box from NewPlace is both fitted and centred, and its
            // label pin's callout is set to show.
            _plotter.FitAndZoomToObject(place, true);

            Assert.Equal(new[] { new Position(2, 1), new Position(0, 3) }, _renderer.Fits.Single());
            Assert.Equal(new[] { new Position(2, 1), new Position(0, 3) }, _renderer.Centers.Single());
            Assert.True(Assert.Single(_map.Pins).IsCalloutInitialStateVisible);
        }

        [Fact]
        public void SavedEventListsComeBackOnAnotherMap()
        {
            var exception = new EventList(new List<Event> { NewEvent(3, 45, 13, 90, Constants.AllExceptions[0]) })
            {
                IsSingleException = true, ParentTripId = 7
            };
            // The exception list is created but not plotted before saving; plotting happens on the
            // other map after the restore.
            _plotter.CreatePlottableEntity(exception);
            // The root entity list goes through Newtonsoft JSON and back, so only what serialises
            // survives.
            var json = JsonConvert.SerializeObject(_plotter.PlottableEntities.GetSerializableEntityListFromRoot());
            var other = new ObjectPlotter(new Position(50, 10), new Position(40, 20));
            var otherMap = other.InitMap();

            other.PlottableEntities.InitFromSerializableEntityList(JsonConvert.DeserializeObject<SerializableEntityList>(json));
            other.PlottableEntities.BatchPlotRelatedEntities();

            var restored = Assert.Single(other.PlottableEntities.GetRootEntities<EventList>());
            Assert.True(restored.IsSingleException);
            Assert.Equal(7, restored.ParentTripId);
            // The restored entity can still be found through the original EventList object.
            Assert.NotNull(other.GetPlottableEntityByObject(exception));
            var pin = Assert.Single(otherMap.Pins);
            Assert.Equal(IconType.ExceptionRed, pin.IconType);
            // The pin's event is the restored one, carrying the same Id 3.
            Assert.Equal(3, ((Event)pin.RelatedObject).Id);
        }
    }
}
