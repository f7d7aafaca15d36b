/*
 * Pairs a map view model and a list view model for one place fact, handing the list the map's
 * Places collection so both show the same places and the list refreshes as the map loads them. The
 * map view model is built first because the list needs its collection.
 */
using WelteRo;
using WelteRo.ApiAccess;
using WelteRo.Models;
using JaldeVia.Test.Models;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace JaldeVia.Test.ViewModels
{
    public class PlottedPlacesFactPageViewModel : ViewModelBase
    {
        #region Fields

        private FactStatisticProperties _properties;

        #endregion

        #region Constructor/s

        public PlottedPlacesFactPageViewModel(FactStatisticProperties properties)
        {
            Properties = properties;
            PlottedPlacesFactMapPageViewModel = new PlottedPlacesFactMapPageViewModel(properties);
            PlottedPlacesFactListPageViewModel = new PlottedPlacesFactListPageViewModel(properties, PlottedPlacesFactMapPageViewModel.Places);
        }

        #endregion

        #region Properties

        public FactStatisticProperties Properties { get => _properties; set => SetField(ref _properties, value); }
        public PlottedPlacesFactListPageViewModel PlottedPlacesFactListPageViewModel { get; }

        public PlottedPlacesFactMapPageViewModel PlottedPlacesFactMapPageViewModel { get; }

        #endregion Properties
    }
}
