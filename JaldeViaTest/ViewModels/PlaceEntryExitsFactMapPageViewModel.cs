/*
 * Prepares a map page that shows one place entry/exit record. The constructor creates a plotter
 * from the user's map extent and passes it to a map view model. That view model has the trip,
 * alert, exception and entry/exit toggles and the button bar switched on. It then plots the given
 * record.
 */
using WelteRo.Models;

using Xamarin.Forms.Maps;

using JaldeVia.Test.Models;

using MapControl.Logic.Maps;

namespace JaldeVia.Test.ViewModels
{
    public class PlaceEntryExitsFactMapPageViewModel : ViewModelBase
    {
        ObjectPlotter _objectPlotter;
        public ObjectPlotter ObjectPlotter
        {
            get => _objectPlotter; private set => SetField(ref _objectPlotter, value);
        }

        public MapViewViewModel MapViewModel { get; }

        public PlaceEntryExitsFactMapPageViewModel(GeofenceEntryExit placeEntryExit)
        {
            ObjectPlotter = new ObjectPlotter(CommonInfoViewModel.Instance.GetUserMapExtent(), false);

            MapViewModel = new MapViewViewModel(ObjectPlotter)
            {
                IsShowTripVisible = true,
                IsShowAlertsVisible = true,
                IsShowExceptionsVisible = true,
                IsShowPlaceEntryExitsVisible = true,
                IsButtonBarVisible = true,
                NoTabs = true
            };

            // Plotted once at construction; this class does not redraw the record if it changes
            // later.
            MapViewModel.PlotPlaceEntryExit(placeEntryExit);
        }
    }
}
