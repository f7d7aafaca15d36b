/*
 * Shows one event on its own map. A plotter is created with the user's map extent and wrapped in a
 * map view model that has the trip, alert, exception and place entry/exit toggles and the button
 * bar visible and no tabs. The given event is passed for plotting straight from the constructor.
 */
using MapControl.Models.Plotting;
using MapControl.Logic.Maps;

using Xamarin.Essentials;
using Xamarin.Forms.Maps;

using WelteRo.ApiAccess;
using WelteRo.Models;

using Common;

using JaldeVia.Test.Models;
using JaldeVia.Test.Resources;

namespace JaldeVia.Test.ViewModels
{
    public class ExceptionsFactMapPageViewModel : ViewModelBase
    {
        #region private members
        ObjectPlotter _objectPlotter;
        #endregion

        #region public properties
        public ObjectPlotter ObjectPlotter
        {
            get => _objectPlotter;
            private set => SetField(ref _objectPlotter, value);
        }

        public MapViewViewModel MapViewModel
        {
            get;
        }

        #endregion
        public ExceptionsFactMapPageViewModel(Event @event)
        {
            // The plotter has to exist before MapViewModel is built, because the map view model
            // takes it as its constructor argument.
            ObjectPlotter = new ObjectPlotter(CommonInfoViewModel.Instance.GetUserMapExtent());

            MapViewModel = new MapViewViewModel(ObjectPlotter)
            {
                IsShowTripVisible = true,
                IsShowAlertsVisible = true,
                IsShowExceptionsVisible = true,
                IsShowPlaceEntryExitsVisible = true,
                IsButtonBarVisible = true,
                NoTabs = true
            };

            MapViewModel.PlotException(@event);
        }
    }
}
