/*
 * Holds the map for a single trip. A plotter created with the user's map extent feeds a
 * MapViewViewModel that shows the exception, alert and place entry/exit toggles, the button bar
 * and zoom-to-fact, hides labels and has no tabs. The trip is plotted once, in the constructor.
 */
using MapControl.Logic.Maps;
using WelteRo.Models;
using Xamarin.Forms.Maps;

namespace JaldeVia.Test.ViewModels
{
    public class TripsFactMapPageViewModel : ViewModelBase
    {
        private ObjectPlotter _objectPlotter;
        public ObjectPlotter ObjectPlotter
        {
            get => _objectPlotter;
            private set => SetField(ref _objectPlotter, value);
        }

        public MapViewViewModel MapViewModel { get; }

        public Trip Trip { get; set; }

        public TripsFactMapPageViewModel(Trip trip)
        {
            Trip = trip;
            ObjectPlotter = new ObjectPlotter(CommonInfoViewModel.Instance.GetUserMapExtent());
            MapViewModel = new MapViewViewModel(ObjectPlotter)
            {
                IsShowExceptionsVisible = true,
                IsShowAlertsVisible = true,
                IsShowPlaceEntryExitsVisible = true,
                IsShowLabelsVisible = false,
                IsButtonBarVisible = true,
                IsZoomToFactVisible = true,
                NoTabs = true,
            };
            MapViewModel.PlotTrip(trip);
        }
    }
}
