/*
 * Loads places for a fact view and plots them on a map: either every place in the selected place
 * group or the selected single place, chosen by properties.FactMode. The constructor builds the
 * plotter from the user's map extent, wraps it in a MapViewViewModel and starts RefreshData
 * without awaiting it. RefreshData clears and refills Places, creates one plottable entity per
 * place, plots them and zooms to fit. FocusOnPlace then zooms to a place already plotted by that
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Common;
using MapControl.Logic.Maps;
using MapControl.Models.Plotting;
using WelteRo;
using WelteRo.ApiAccess;
using WelteRo.Models;
using JaldeVia.Test.Models;
using JaldeVia.Test.Resources;
using Xamarin.Forms.Maps;

namespace JaldeVia.Test.ViewModels
{
    public class PlottedPlacesFactMapPageViewModel : ViewModelBase
    {
        #region Fields

        private ObservableCollection<Place> _places;
        private ObjectPlotter objectPlotter;
        private FactStatisticProperties properties;

        #endregion

        #region Constructor/s

        public PlottedPlacesFactMapPageViewModel(FactStatisticProperties properties)
        {
            this.properties = properties;
            Places = new ObservableCollection<Place>();
            ObjectPlotter = new ObjectPlotter(CommonInfoViewModel.Instance.GetUserMapExtent());
            MapViewModel = new MapViewViewModel(ObjectPlotter) { IsButtonBarVisible = true, IsZoomToFactVisible = false };

            // Single-place mode hides the map's tabs; every other mode leaves them.
            if (properties.FactMode == Constants.FACT_MODE_SINGLE_PLACE)
            {
                MapViewModel.NoTabs = true;
            }

            RefreshData();
        }

        #endregion

        #region Properties

        public ObservableCollection<Place> Places
        {
            get => _places;
            private set => SetField(ref _places, value);
        }

        public ObjectPlotter ObjectPlotter
        {
            get => objectPlotter;
            private set => SetField(ref objectPlotter, value);
        }

        public MapViewViewModel MapViewModel { get; }

        #endregion Properties

        #region Methods

        #region Public Methods

        public async Task RefreshData()
        {
            // Overlapping refreshes are dropped while one is loading, the wait for the map
            // included.
            if (IsLoading)
            {
                return;
            }
            IsLoading = true;

            // The load stops with an error if the map never becomes ready, and IsLoading is reset
            // here because the finally block below is not reached from this point.
            if (!await ObjectPlotter.AwaitMapReady())
            {
                SetError(AppResources.ErrorMessageMapNotReady);
                IsLoading = false;
                return;
            }

            try
            {
                IsLoading = true;
                // Clearing raises CollectionChanged, as does each Add below, for any handler such
                // as a list view model sharing this collection.
                Places.Clear();

                if (properties.FactMode == Constants.FACT_MODE_PLACE_GROUP)
                {
                    var places = await WelteRoClient.Instance.GetListViaPaging<Place>($"Places?$filter=placeGroups/any(x: x/id eq {properties.SelectedPlaceGroup.Id})&$orderby=description");

                    if (places != null && places.Count > 0)
                    {
                        // Drops any fetched place whose Id is already in Places, so each Id is
                        // plotted and listed once.
                        var placesToRemove = new List<Place>();
                        foreach (var place in places)
                        {
                            if (Places.Any(p => p.Id == place.Id))
                            {
                                placesToRemove.Add(place);
                            }
                        }

                        foreach (var placeToRemove in placesToRemove)
                        {
                            places.Remove(placeToRemove);
                        }

                        places.ForEach(p =>
                                       {
                                           // Each place is created as a top-level entity with no
                                           // parent, and plotting waits for the batch call after
                                           // the loop.
                                           ObjectPlotter.CreatePlottableEntity(p);
                                           Places.Add(p);
                                       });
                        ObjectPlotter.PlottableEntities.BatchPlotRelatedEntities();
                        ObjectPlotter.PlottableEntities.FitAndZoomToRelatedEntities();
                    }
                }
                else
                {
                    // Any FactMode other than place group takes this branch and loads
                    // SelectedPlace by Id; a null result leaves the map empty.
                    Place place = await WelteRoClient.Instance.GetSingle<Place>($"Places({properties.SelectedPlace.Id})");

                    if (place != null)
                    {
                        _places.Add(place);
                        var plottedPlace = ObjectPlotter.CreatePlottableEntity(place);
                        plottedPlace.Plot();
                        plottedPlace.FitAndZoom();
                    }
                }

            }
            catch (Exception ex)
            {
                // A failure in either branch becomes an error message; places added before it stay
                // in Places.
                SetError($"{AppResources.ErrorMessageErrorGettingPlaces}:", ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Closes any open callout first, then zooms to and shows a callout for the place's plotted
        /// entity; a place with no PlottableEntityPlace only gets the callout closed.
        /// </summary>
        public void FocusOnPlace(Place place)
        {
            ObjectPlotter.HideCallout();

            if (ObjectPlotter.GetPlottableEntityByObject(place) is PlottableEntityPlace plottablePlace)
            {
                plottablePlace.FitAndZoom();
                plottablePlace.FocusAndShowCallout();
            }
        }

        #endregion Public Methods
        #endregion Methods
    }
}
