/*
 * Loads the last known positions of the selected vehicle group or single vehicle from the API,
 * plots them on the map and keeps VehiclePositions in step with live tracking. RefreshData loads
 * the data. It stops active tracking, waits for the map, clears the old list and map entities,
 * builds an OData query from the fact properties, then plots and lists the results before it
 * restarts tracking. While tracking runs, updates arrive through the map view model's event and
 * replace matching rows in VehiclePositions. FocusOnPosition centers the map on one entry and
 * opens its callout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

using Xamarin.Forms;

using MapControl.Logic.Maps;
using MapControl.Models.Plotting;

using WelteRo.ApiAccess;
using WelteRo.Models;

using Common;

using JaldeVia.Test.Models;
using JaldeVia.Test.Resources;

namespace JaldeVia.Test.ViewModels
{
    public class DrivingFactMapPageViewModel : ViewModelBase
    {
        #region private members

        /// <summary>
        /// Rows are added only by RefreshData and replaced in place by the tracking handler, so
        /// views bound to this collection update without being rebound.
        /// </summary>
        ObservableCollection<LastKnownPosition> _vehiclePositions;

        ObjectPlotter _objectPlotter;

        FactStatisticProperties _properties;

        string _pageTitle;

        #endregion

        #region public properties

        public ObservableCollection<LastKnownPosition> VehiclePositions
        {
            get => _vehiclePositions;
            set => SetField(ref _vehiclePositions, value);
        }

        public ObjectPlotter ObjectPlotter
        {
            get => _objectPlotter;
            private set => SetField(ref _objectPlotter, value);
        }

        public MapViewViewModel MapViewModel
        {
            get;
        }

        public FactStatisticProperties Properties
        {
            get => _properties;
            set => SetField(ref _properties, value);
        }

        public string PageTitle
        {
            get => _pageTitle;
            set => SetField(ref _pageTitle, value);
        }

        public DrivingFactMapPageViewModel(FactStatisticProperties properties)
        {
            Properties = properties;

            VehiclePositions = new ObservableCollection<LastKnownPosition>();

            // The plotter has to exist before MapViewModel is built, because the map view model
            // takes it as its constructor argument.
            ObjectPlotter = new ObjectPlotter(CommonInfoViewModel.Instance.GetUserMapExtent());

            MapViewModel = new MapViewViewModel(ObjectPlotter)
            {
                IsButtonBarVisible = true,
                IsShowTrailVisible = true,
                IsZoomToFactVisible = false
            };

            // In single-vehicle mode the map view hides its tabs. Every other mode keeps the
            // default.
            if (properties.FactMode == Constants.FACT_MODE_SINGLE_VEHICLE)
            {
                MapViewModel.NoTabs = true;
            }

            // Handle updated active tracking positions
            MapViewModel.OnActiveTrackingPositionsUpdated += MapViewModel_OnActiveTrackingPositionsUpdated;
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Each incoming position replaces the entry with the same Vehicle_Id, which raises a
        /// replace notification for that row. Positions for vehicles that are not already listed
        /// are ignored, so the list only ever holds vehicles loaded by RefreshData.
        /// </summary>
        private void MapViewModel_OnActiveTrackingPositionsUpdated(List<LastKnownPosition> newPositions, List<LastKnownPosition> oldPositions)
        {
            // Update vehicle list
            foreach (LastKnownPosition newPosition in newPositions)
            {
                var existingPosition = VehiclePositions.FirstOrDefault(op => op.Vehicle_Id == newPosition.Vehicle_Id);
                if (existingPosition != null)
                {
                    var idx = VehiclePositions.IndexOf(existingPosition);
                    if (idx >= 0)
                    {
                        VehiclePositions[idx] = newPosition;
                    }
                }
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Any open callout is hidden first so that only the new one shows. If no entity for the
        /// position exists, or the entity is of another type, the as-cast gives null and nothing is
        /// focused.
        /// </summary>
        public void FocusOnPosition(LastKnownPosition position)
        {
            ObjectPlotter.HideCallout();

            var plottableEntity = ObjectPlotter.GetPlottableEntityByObject(position) as PlottableEntityLastKnownPosition;
            plottableEntity?.FocusAndShowCallout();
        }

        /// <summary>
        /// Tracking is stopped before the list and map are cleared so that updates cannot touch
        /// entries while they are being rebuilt.
        /// </summary>
        public async Task RefreshData()
        {
            // Stop active tracking
            await MapViewModel.StopActiveTracking();

            // If the map never becomes ready, an error is set and the method returns early,
            // leaving the previous data and tracking stopped.
            if (!(await ObjectPlotter.AwaitMapReady()))
            {
                SetError(AppResources.ErrorMessageMapNotReady);

                return;
            }

            // Clear all entities
            VehiclePositions.Clear();
            ObjectPlotter.PlottableEntities.RemoveRelatedEntities(false);

            // With nothing selected, the method returns after clearing, so the map stays empty and
            // tracking is not restarted.
            if (_properties.SelectedVehicleGroup == null && _properties.SelectedVehicle == null)
            {
                return;
            }

            try
            {
                IsLoading = true;

                var filter = "";

                // Group mode matches positions whose vehicle belongs to the group through any().
                // Every other mode filters on the single vehicle's id.
                if (_properties.FactMode == Constants.FACT_MODE_VEHICLE_GROUP)
                {
                    filter = $"LastKnownPositions?$expand=vehicle($select=ignitionOn,registration)&$filter=vehicle/vehicleGroups/any(x: x/id eq {_properties.SelectedVehicleGroup.Id})";
                }
                else
                {
                    filter = $"LastKnownPositions?$expand=vehicle($select=ignitionOn,registration)&$filter=vehicle_Id eq {_properties.SelectedVehicle.Id}";
                }

                var positions = new List<LastKnownPosition>();

                // Don't filter on date time for the fact about last known position
                if (_properties.CurrentFact.Id != Constants.VEHICLE_GROUP_FACT_LAST_KNOWN_POSITION)
                {
                    // The lower time bound is always applied here. The upper bound is added only
                    // when the range is not actual, so an actual range stays open-ended.
                    filter += $" and utcTimestamp gt {Helpers.GetODataDateString(_properties.DateTimeMode.DateTimeRange.DateStart)}";
                    if (!_properties.DateTimeMode.IsActual)
                    {
                        filter += $" and utcTimestamp lt {Helpers.GetODataDateString(_properties.DateTimeMode.DateTimeRange.DateEnd)}";
                    }
                }

                positions = await WelteRoClient.Instance.GetListViaPaging<LastKnownPosition>(filter);

                // Entities are created first and then plotted in one batch, and the map fits to
                // all of them afterwards.
                if (positions != null && positions.Count > 0)
                {
                    foreach (var position in positions)
                    {
                        // Create plottable entities for the vehicles
                        ObjectPlotter.CreatePlottableEntity(position);
                        VehiclePositions.Add(position);
                    }

                    // Plot the new entities on the map
                    ObjectPlotter.PlottableEntities.BatchPlotRelatedEntities();
                    ObjectPlotter.PlottableEntities.FitAndZoomToRelatedEntities();
                }

                // If only one position, center the map on the position and show the callout
                if (positions != null && positions.Count == 1)
                {
                    FocusOnPosition(positions.FirstOrDefault());
                }

                // Tracking restarts only on the success path. An exception skips this line.
                MapViewModel.StartActiveTracking();
            }
            catch (Exception ex)
            {
                SetError(AppResources.ErrorMessageErrorPlottingVehicles + ":", ex);
            }
            finally
            {
                // This runs on both success and failure, so the loading indicator is always
                // cleared.
                IsLoading = false;
                ObjectPlotter.DebugInternalMapObjects();
            }
        }
        #endregion
    }
}
