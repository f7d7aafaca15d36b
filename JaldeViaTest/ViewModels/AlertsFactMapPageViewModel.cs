/*
 * Opens a map that shows one alert. A plotter bounded by the user's map extent is created first,
 * then a map view model is wrapped around it with its display toggles switched on. Finally the
 * given alert is plotted.
 */
using MapControl.Logic.Maps;
using WelteRo.Models;

namespace JaldeVia.Test.ViewModels
{
    public class AlertsFactMapPageViewModel : ViewModelBase
    {
        ObjectPlotter _objectPlotter;
        /// <summary>
        /// Gets or sets an object to show in the map.
        /// </summary>
        public ObjectPlotter ObjectPlotter
        {
            get
            {
                return _objectPlotter;
            }
            private set
            {
                SetField(ref _objectPlotter, value);
            }
        }

        public MapViewViewModel MapViewModel { get; }

        public AlertsFactMapPageViewModel(Alert alert)
        {
            // The plotter must exist before MapViewModel, because the map view model is
            // constructed from it.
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

            // Runs last, after every visibility flag has been set on the map view model.
            MapViewModel.PlotAlert(alert);
        }
    }
}
