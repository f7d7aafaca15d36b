/*
 * Drives a map screen that plots one focus item (an alert, a single exception event, a place
 * entry/exit or a trip) and lets the user toggle related layers around it: trip, trail,
 * exceptions, alerts, place entry/exits and labels. The public Plot* methods clear related
 * entities from the shared ObjectPlotter, build the focus entity and store it in
 * CurrentlyPlottedEntity. The toggle setters read CurrentlyPlottedEntity and the trip hanging off
 * it to add or remove layers. Callout events from the plotter fill the Selected* properties that
 * the action bar uses for removing items or pinning them to the main map. Live vehicle positions
 * come from an ActiveTrackingManager and are forwarded to listeners unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Common;
using MapControl.Logic.Maps;
using MapControl.Models.Plotting;
using WelteRo;
using WelteRo.ApiAccess;
using WelteRo.Models;
using JaldeVia.Test.Logic.ActiveTracking;
using JaldeVia.Test.Resources;
using JaldeVia.Test.Utils;

namespace JaldeVia.Test.ViewModels
{
    /*
     * Note: We do not dispose the manager when we close the site
     * because it can be gotten back to, as tabs are preloaded
     * see NoTabs property
     */
    public class MapViewViewModel : ViewModelBase
    {
        /// <summary>
        /// Public backing field of IsUnitControlAvailable; writing it directly skips the change
        /// notification that the property setter raises.
        /// </summary>
        public bool isUnitControlAvailable;

        /// <summary>
        /// Root entity of the current plot. Related trips, events, alerts and place entry/exits are
        /// attached to it, so every toggle handler is a no-op or reports an error while it is null.
        /// </summary>
        public PlottableEntityBase CurrentlyPlottedEntity;

        private bool _showActionBar;
        private bool _noTabs;
        private bool _isShowPinToMainMapVisible;
        private bool _isShowTripVisible;
        private bool _isShowTrailVisible;
        private bool _isShowExceptionsVisible;
        private bool _isShowAlertsVisible;
        private bool _isShowPlaceEntryExitsVisible;
        private bool _isShowLabelsVisible;
        /// <summary>
        /// The IsShow*Visible flags and IsButtonBarVisible only store a value and raise change
        /// notification; they decide which toggles are offered, while the Show* flags below hold
        /// the toggle state itself.
        /// </summary>
        private bool _isButtonBarVisible;
        private bool _showTrip;
        private bool _showTrail;
        private bool _showExceptions;
        private bool _showAlerts;
        private bool _showPlaceEntryExits;
        private bool _showLabels;

        /// <summary>
        /// Raised with the removed item after a single-item removal; OnMultipleObjectsRemoved is
        /// raised once per batch removal instead, with no argument.
        /// </summary>
        public event Action<IPlottableEntity> OnObjectRemoved;
        public event Action? OnMultipleObjectsRemoved;
        /// <summary>
        /// Forwarded as-is from the tracking manager, with the new and previous position lists,
        /// either of which may be null.
        /// </summary>
        public event Action<List<LastKnownPosition>?, List<LastKnownPosition>?>? OnActiveTrackingPositionsUpdated;

        /// <summary>
        /// Shared plotter that owns every map object on this screen; all plotting, removal and
        /// callout handling go through it.
        /// </summary>
        public ObjectPlotter ObjectPlotter { get; }
        public INavigation Navigation { get; set; }

        public bool ShowActionBar
        {
            get => _showActionBar;
            set => SetField(ref _showActionBar, value);
        }

        public bool NoTabs
        {
            get => _noTabs;
            set => SetField(ref _noTabs, value);
        }

        public bool IsShowPinToMainMapVisible
        {
            get => _isShowPinToMainMapVisible;
            set => SetField(ref _isShowPinToMainMapVisible, value);
        }

        public bool IsShowTripVisible
        {
            get => _isShowTripVisible;
            set => SetField(ref _isShowTripVisible, value);
        }

        public bool IsShowTrailVisible
        {
            get => _isShowTrailVisible;
            set => SetField(ref _isShowTrailVisible, value);
        }

        public bool IsShowExceptionsVisible
        {
            get => _isShowExceptionsVisible;
            set => SetField(ref _isShowExceptionsVisible, value);
        }

        public bool IsShowAlertsVisible
        {
            get => _isShowAlertsVisible;
            set => SetField(ref _isShowAlertsVisible, value);
        }

        public bool IsShowPlaceEntryExitsVisible
        {
            get => _isShowPlaceEntryExitsVisible;
            set => SetField(ref _isShowPlaceEntryExitsVisible, value);
        }

        public bool IsShowLabelsVisible
        {
            get => _isShowLabelsVisible;
            set => SetField(ref _isShowLabelsVisible, value);
        }

        public bool IsButtonBarVisible
        {
            get => _isButtonBarVisible;
            set => SetField(ref _isButtonBarVisible, value);
        }

        /// <summary>
        /// The equality check returns before SetField, so re-assigning the same value neither
        /// notifies nor replots. HandleShowTripChanged returns a Task that is not awaited here, so
        /// the setter returns before the trip has been plotted or removed.
        /// </summary>
        public bool ShowTrip
        {
            get => _showTrip;
            set
            {
                if (_showTrip == value)
                {
                    return;
                }
                SetField(ref _showTrip, value);
                HandleShowTripChanged();
            }
        }

        /// <summary>
        /// As with ShowTrip, the trail handler's task is not awaited, so the setter returns while
        /// the tracking manager is still applying the change.
        /// </summary>
        public bool ShowTrail
        {
            get => _showTrail;
            set
            {
                if (_showTrail == value)
                {
                    return;
                }
                SetField(ref _showTrail, value);
                HandleShowTrailChanged();
            }
        }

        public bool ShowExceptions
        {
            get => _showExceptions;
            set
            {
                if (_showExceptions == value)
                {
                    return;
                }
                SetField(ref _showExceptions, value);

                // Exceptions belong to the event list of the plotted trip, taken as the first
                // entry of its RelatedEvents. When no trip is plotted, only the flag and the toast
                // change.
                var trip = GetPlottedTrip();
                var eventList = trip?.RelatedEvents.Entities.FirstOrDefault() as PlottableEntityEventList;
                if (eventList != null)
                {
                    PlotHelper.HandleExceptions(ObjectPlotter, eventList, value);
                }

                var message = value ? AppResources.ExceptionsShown : AppResources.ExceptionsHidden;
                ShowToast(message);
            }
        }

        public bool ShowAlerts
        {
            get => _showAlerts;
            set
            {
                if (_showAlerts == value)
                {
                    return;
                }
                SetField(ref _showAlerts, value);

                // Existing alerts are always removed first, so turning alerts on replots a fresh
                // set rather than adding duplicates.
                CurrentlyPlottedEntity?.RelatedAlerts?.RemoveListFromMap(false);

                if (value)
                {
                    ShowToast(AppResources.AlertsShown);
                    PlotAlerts();
                }
                else
                {
                    // After hiding alerts the view is refitted to the root entity, because the
                    // previous zoom may have been set to cover the alerts.
                    CurrentlyPlottedEntity?.FitAndZoom(true);
                    ShowToast(AppResources.AlertsHidden);
                }
            }
        }

        public bool ShowPlaceEntryExits
        {
            get => _showPlaceEntryExits;
            set
            {
                if (_showPlaceEntryExits == value)
                {
                    return;
                }
                SetField(ref _showPlaceEntryExits, value);

                // Same remove-then-replot pattern as ShowAlerts, applied to place entry/exit
                // markers.
                CurrentlyPlottedEntity?.RelatedPlaceEntryExits?.RemoveListFromMap(false);

                if (value)
                {
                    PlotPlaceEntryExits();
                    ShowToast(AppResources.PlaceEntryExitsShown);
                }
                else
                {
                    CurrentlyPlottedEntity?.FitAndZoom(true);
                    ShowToast(AppResources.PlaceEntryExitsHidden);
                }
            }
        }

        public bool ShowLabels
        {
            get => _showLabels;
            set
            {
                if (_showLabels == value)
                {
                    return;
                }
                SetField(ref _showLabels, value);

                // Labels are a property of the root's first related event list; the list is
                // replotted alone so that other layers stay untouched.
                var eventList = CurrentlyPlottedEntity?.RelatedEvents.Entities.FirstOrDefault() as PlottableEntityEventList;
                if (eventList != null)
                {
                    eventList.ShowLabels = value;
                    eventList.ReplotSelfOnly();
                }
                var message = value ? AppResources.LabelsShown : AppResources.LabelsHidden;
                ShowToast(message);
            }
        }

        /// <summary>
        /// Set only when the callout belongs to a LastKnownPosition; other callout kinds leave any
        /// earlier value until the callout is hidden.
        /// </summary>
        private LastKnownPosition lastKnownPosition;
        public LastKnownPosition LastKnownPosition
        {
            get => lastKnownPosition;
            private set => SetField(ref lastKnownPosition, value);
        }

        /// <summary>
        /// Besides identifying the selection, this value feeds CheckUserAccessRights, which
        /// recomputes the unit-control and poll rights for that vehicle.
        /// </summary>
        private Guid? selectedVehicleId;
        public Guid? SelectedVehicleId
        {
            get => selectedVehicleId;
            private set => SetField(ref selectedVehicleId, value);
        }

        private Guid? selectedPlaceId;
        public Guid? SelectedPlaceId
        {
            get => selectedPlaceId;
            private set => SetField(ref selectedPlaceId, value);
        }

        private Position? selectedPosition;
        public Position? SelectedPosition
        {
            get => selectedPosition;
            private set => SetField(ref selectedPosition, value);
        }

        private string selectedDescription;
        public string SelectedDescription
        {
            get => selectedDescription;
            private set => SetField(ref selectedDescription, value);
        }

        private bool isHideRemoveBarEnabled;
        public bool IsHideRemoveBarEnabled
        {
            get => isHideRemoveBarEnabled;
            set => SetField(ref isHideRemoveBarEnabled, value);
        }

        private object selectedEntity;
        public object SelectedEntity
        {
            get => selectedEntity;
            private set => SetField(ref selectedEntity, value);
        }

        private bool isPollAvailable;
        public bool IsPollAvailable
        {
            get => isPollAvailable;
            set => SetField(ref isPollAvailable, value);
        }

        public bool IsUnitControlAvailable
        {
            get => isUnitControlAvailable;
            set => SetField(ref isUnitControlAvailable, value);
        }

        private bool isZoomToFactVisible;
        public bool IsZoomToFactVisible
        {
            get => isZoomToFactVisible;
            set => SetField(ref isZoomToFactVisible, value);
        }

        /// <summary>
        /// Created once per view model and bound to the same plotter, so trail and live positions
        /// draw into the same map as the rest of the screen.
        /// </summary>
        private readonly ActiveTrackingManager _activeTrackingManager;
        /// <summary>
        /// Guards HandleEventLocationDescription so that only one location lookup and replot runs
        /// at a time, even when callouts are shown in quick succession.
        /// </summary>
        private bool isEventReplottingInProgress;

        public MapViewViewModel(ObjectPlotter objectPlotter)
        {
            // These setters run before ObjectPlotter is assigned. They stay harmless because
            // CurrentlyPlottedEntity is still null, so no event list is found, and isInitializing
            // is already true, so no toast is shown.
            ShowExceptions = true;
            ShowLabels = true;
            ObjectPlotter = objectPlotter;
            ObjectPlotter.OnCalloutShown += ObjectPlotter_OnCalloutShown;
            ObjectPlotter.OnCalloutHidden += ObjectPlotter_OnCalloutHidden;
            IsShowPinToMainMapVisible = true;
            IsZoomToFactVisible = true;

            // The position-update subscription must be in place before StartActiveTracking is
            // called, or the first updates would not reach listeners.
            _activeTrackingManager = new ActiveTrackingManager(ObjectPlotter);
            _activeTrackingManager.OnPositionsUpdated += ActiveTrackingManager_OnPositionsUpdated;

            // At this point SelectedVehicleId is still null, so the rights reflect the
            // no-selection case until a callout is shown.
            CheckUserAccessRights();

            //to suppress unneeded toasts while screen is still handling asynchronous work
            Task.Run(async () =>
            {
                // After 100 ms on a background task the flag is cleared, from then on ShowToast
                // displays messages; toggles set while the screen is loading stay silent.
                await Task.Delay(100);
                isInitializing = false;
            });
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this is already true when the
        /// constructor sets ShowExceptions and ShowLabels.
        /// </summary>
        private bool isInitializing = true;
        private void ShowToast(string message)
        {
            if (!isInitializing)
            {
                Toast.ShortAlert(message);
            }
        }

        private void ActiveTrackingManager_OnPositionsUpdated(List<LastKnownPosition>? newPositions, List<LastKnownPosition>? oldPositions)
        {
            OnActiveTrackingPositionsUpdated?.Invoke(newPositions, oldPositions);
        }

        /// <summary>
        /// Unlike the public ShowTrip setter, this sets the field directly, raises the notification
        /// itself and awaits the trip handler. Callers can therefore rely on the trip being plotted
        /// when the call returns.
        /// </summary>
        private async Task SetShowTripInternal(bool value)
        {
            if (value != ShowTrip)
            {
                _showTrip = value;
                OnPropertyChanged(nameof(ShowTrip));
                await HandleShowTripChanged();
            }
        }

        /// <summary>
        /// Related trips and events are always removed first. Showing replots the trip for the
        /// root's parameters. Hiding replots a place entry/exit root's own entry and exit events,
        /// because removing RelatedEvents also took those off the map.
        /// </summary>
        private async Task HandleShowTripChanged()
        {
            CurrentlyPlottedEntity?.RelatedTrips?.RemoveListFromMap(false);
            CurrentlyPlottedEntity?.RelatedEvents?.RemoveListFromMap(false);
            if (ShowTrip)
            {
                await PlotRelatedTrip();
                ShowToast(AppResources.TripShown);
            }
            else
            {
                ShowToast(AppResources.TripHidden);
                if (CurrentlyPlottedEntity is PlottableEntityPlaceEntryExit tripPlace)
                {
                    await PlotEntryExitEvents(tripPlace);
                }
            }
        }

        /// <summary>
        /// IsLoading brackets the awaited manager call, so any loading indicator bound to it stays
        /// on while the trail is being loaded or removed.
        /// </summary>
        private async Task HandleShowTrailChanged()
        {
            IsLoading = true;
            await _activeTrackingManager.SetShowTrail(ShowTrail);
            var message = ShowTrail ? AppResources.TrailShown : AppResources.TrailHidden;
            ShowToast(message);
            IsLoading = false;
            ObjectPlotter.DebugInternalMapObjects();
        }

        /// <summary>
        /// Starting and stopping are delegated straight to the manager; the view model keeps no
        /// tracking state of its own.
        /// </summary>
        public async Task StopActiveTracking() => await _activeTrackingManager.StopActiveTracking();
        public void StartActiveTracking() => _activeTrackingManager.StartActiveTracking();

        /// <summary>
        /// Both rights are evaluated for the current SelectedVehicleId, which is null for no
        /// selection or a place.
        /// </summary>
        private void CheckUserAccessRights()
        {
            IsUnitControlAvailable = CommonInfo.GetIsUnitControlAvailable(SelectedVehicleId);
            IsPollAvailable = CommonInfo.GetIsPollAvailable(SelectedVehicleId);
        }

        /// <summary>
        /// Runs as async void because it is an event handler. Each supported object type fills the
        /// selection fields from its own members, then rights are rechecked and the action bar is
        /// shown. An unknown type still sets SelectedEntity and shows the bar.
        /// </summary>
        private async void ObjectPlotter_OnCalloutShown(object? relatedObject)
        {
            SelectedEntity = relatedObject;
            if (relatedObject is LastKnownPosition lkp)
            {
                SelectedVehicleId = lkp.Vehicle_Id;
                SelectedDescription = lkp.Vehicle_Description;
                // Latitude and longitude are nullable; the cast to double throws when either is
                // null, and the exception escapes this async void handler.
                SelectedPosition = new Position((double)lkp.Latitude!, (double)lkp.Longitude!);
                LastKnownPosition = lkp;
            }
            else if (relatedObject is Event @event)
            {
                SelectedVehicleId = @event.Vehicle_Id;
                // The timestamp is formatted with the invariant culture, so the text is the same
                // whatever the device locale.
                SelectedDescription = @event.EventType_Description + ", " + @event.UtcTimestamp.ToString(System.Globalization.CultureInfo.InvariantCulture);
                SelectedPosition = new Position((double)@event.Latitude!, (double)@event.Longitude!);
                // Awaited after the selection fields are set, so the action bar details are filled
                // before the possibly slow location lookup starts.
                await HandleEventLocationDescription(@event);
            }
            else if (relatedObject is Alert alert)
            {
                SelectedVehicleId = alert.Vehicle_Id;
                SelectedDescription = alert.EventType_Description;
                SelectedPosition = new Position((double)alert.Latitude!, (double)alert.Longitude!);
            }
            else if (relatedObject is Place place)
            {
                // A place sets SelectedPlaceId but leaves SelectedVehicleId untouched; the vehicle
                // rights are then rechecked with whatever vehicle id is still stored.
                SelectedPlaceId = place.Id;
                SelectedDescription = place.Description;
                SelectedPosition = new Position((double)place.CenterLatitude!, (double)place.CenterLongitude!);
            }

            CheckUserAccessRights();
            ShowActionBar = true;
        }

        /// <summary>
        /// Runs only when the event has no location description. It finds the plotted event list
        /// holding the event, fetches the event again by id and replots it if the server now
        /// returns a non-blank description.
        /// </summary>
        private async Task HandleEventLocationDescription(WelteRo.Models.Event @event)
        {
            if (!isEventReplottingInProgress)
            {
                if (string.IsNullOrEmpty(@event.LocationDescription))
                {
                    // The flag is cleared after the lookup on every path, including a missing
                    // plotted list or a failed fetch, because the catch block handles those
                    // errors.
                    isEventReplottingInProgress = true;
                    var list = GetEventListFromEvent(@event);
                    var plottedList = ObjectPlotter.GetPlottableEntityByObject(list) as PlottableEntityEventList;
                    if (plottedList != null)
                    {
                        try
                        {
                            // The OData key path requests one event by its Id; network or parse
                            // failures fall through to the catch, which logs them and reports them
                            // to App Center.
                            var eventUpdated = await WelteRoClient.Instance.GetSingle<WelteRo.Models.Event>($"Events({@event.Id})");
                            if (!string.IsNullOrWhiteSpace(eventUpdated.LocationDescription))
                            {
                                // The action bar is hidden while the event is replotted and shown
                                // again afterwards, around the single ReplotEvent call.
                                ShowActionBar = false;
                                plottedList.ReplotEvent(eventUpdated);
                                ShowActionBar = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine($"Failed to read event: {ex}");
                            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                        }
                    }
                    isEventReplottingInProgress = false;
                }
            }
        }

        /// <summary>
        /// Clears every selection field so that a later callout cannot reuse an earlier vehicle,
        /// place or position.
        /// </summary>
        private void ObjectPlotter_OnCalloutHidden(object? relatedObject)
        {
            SelectedEntity = null;
            SelectedVehicleId = null;
            SelectedPlaceId = null;
            SelectedDescription = null;
            SelectedPosition = null;
            LastKnownPosition = null;
            ShowActionBar = false;
        }

        /// <summary>
        /// An event can appear in several plotted lists. For an exception, a list holding only that
        /// event is preferred, such as the one PlotException creates. Otherwise the first list
        /// holding the event is used. Example: exception 7 in trip list A and in single list B
        /// gives B; a non-exception event in A gives A.
        /// </summary>
        private EventList? GetEventListFromEvent(Event theEvent)
        {
            var eventLists = ObjectPlotter.PlottableEntities.GetAllObjectsByObjectType<EventList>();
            EventList? eventList = null;
            if (theEvent.IsException())
            {
                eventList = eventLists.FirstOrDefault(el => el.Events.Count == 1 && el.Events.Any(e => e.Id == theEvent.Id));
            }
            if (eventList == null)
            {
                eventList = eventLists.FirstOrDefault(el => el.Events.Any(e => e.Id == theEvent.Id));
            }
            return eventList;
        }

        /// <summary>
        /// Removes whatever the open callout refers to. An event means its whole event list is
        /// removed. Other plottable entities are removed directly, and both paths raise
        /// OnObjectRemoved.
        /// </summary>
        public async Task RemoveSelectedEntityFromMap()
        {
            if (SelectedEntity == null)
            {
                return;
            }
            if (SelectedEntity is Event @event)
            {
                var eventList = GetEventListFromEvent(@event);
                if (eventList != null)
                {
                    // A single-event list is removed without asking, since nothing else would be
                    // lost.
                    if (eventList.Events.Count == 1)
                    {
                        ObjectPlotter.PlottableEntities.RemoveObjectFromMap(eventList);
                        OnObjectRemoved?.Invoke(eventList);
                    }
                    else if (eventList.Events.Count > 0)
                    {
                        // Vehicle trail lists are refused with a message, and the method returns
                        // before HideCallout, so the callout stays open.
                        if (eventList.IsVehicleTrail)
                        {
                            await Application.Current.MainPage.DisplayAlert("", AppResources.CannotRemoveVehicleTrailFromMainMap, AppResources.Ok);
                            return;
                        }
                        else if (await Application.Current.MainPage.DisplayAlert("", AppResources.AreYouSureRemoveTripFromMap, AppResources.Yes, AppResources.No))
                        {
                            ObjectPlotter.PlottableEntities.RemoveObjectFromMap(eventList);
                            // A multi-event list belongs to a trip when ParentTripId is set; the
                            // matching plotted Trip is removed too, so no trip line is left
                            // without its events.
                            if (eventList.ParentTripId.HasValue)
                            {
                                var relatedTrip = ObjectPlotter.PlottableEntities.RelatedTrips.Entities.FirstOrDefault(e => (e.Entity as Trip).Id == eventList.ParentTripId);
                                if (relatedTrip != null)
                                {
                                    ObjectPlotter.PlottableEntities.RemoveObjectFromMap(relatedTrip.Entity);
                                }
                            }
                            OnObjectRemoved?.Invoke(eventList);
                            Toast.ShortAlert(AppResources.RemovedFromMap);
                        }
                    }
                }
            }
            else if (SelectedEntity is IPlottableEntity plottableEntity)
            {
                ObjectPlotter.PlottableEntities.RemoveObjectFromMap(plottableEntity);
                OnObjectRemoved?.Invoke(plottableEntity);
            }
            // Reached after every removal and also when the event list was missing or empty, so
            // the callout closes even if nothing was removed.
            ObjectPlotter.HideCallout();
        }

        /// <summary>
        /// Removes each entity in turn. When an entity is a Trip, its child event lists are removed
        /// through a recursive call with raiseEvent false, so the caller gets one notification and
        /// one toast per batch. Null or empty input does nothing at all.
        /// </summary>
        public void RemoveMultipleEntities(List<IPlottableEntity?> entities, bool raiseEvent = true)
        {
            if (entities != null && entities.Count > 0)
            {
                foreach (var entity in entities)
                {
                    ObjectPlotter.PlottableEntities.RemoveObjectFromMap(entity);
                    if (entity is Trip trip)
                    {
                        //Remove events as well
                        var eventsToRemove = ObjectPlotter.PlottableEntities.RelatedEvents.Entities.Where(e => (e.Entity as EventList).ParentTripId == trip.Id).Select(e => e.Entity).ToList();
                        // The event lists are copied into a new list before the recursive call, so
                        // the RelatedEvents collection is not enumerated while entries are being
                        // removed from it.
                        RemoveMultipleEntities(eventsToRemove, false);
                    }
                }
                if (raiseEvent)
                {
                    OnMultipleObjectsRemoved?.Invoke();
                    Toast.ShortAlert(AppResources.ElementsRemoved);
                }
            }
        }

        /// <summary>
        /// Copies everything on this screen's plotter onto the main map through the main map view
        /// model's shared instance.
        /// </summary>
        public async Task AddPlottedItemsToMainMap()
        {
            await MainMapMapPageViewModel.Instance.PinMapObjectsFromOther(ObjectPlotter);
        }

        /// <summary>
        /// Pins the selected item to the main map. An event pins its event list and, when it has a
        /// parent trip that is plotted here, that trip as well, so the pair appears together.
        /// </summary>
        public async Task AddCurrentItemToMainMap()
        {
            if (SelectedEntity is Event @event)
            {
                var eventList = GetEventListFromEvent(@event);
                if (eventList != null)
                {
                    await MainMapMapPageViewModel.Instance.PinSingleObject(eventList);
                    if (eventList.ParentTripId.HasValue)
                    {
                        var trip = ObjectPlotter.PlottableEntities.RelatedTrips.Entities.FirstOrDefault(e => (e.Entity as Trip).Id == eventList.ParentTripId);
                        if (trip != null)
                        {
                            await MainMapMapPageViewModel.Instance.PinSingleObject(trip.Entity);
                        }
                    }
                }
            }
            else if (SelectedEntity is IPlottableEntity plottableEntity)
            {
                await MainMapMapPageViewModel.Instance.PinSingleObject(plottableEntity);
            }
        }

        /// <summary>
        /// Plots the trip for a vehicle on a date under the given root. If no trip is found it
        /// plots the vehicle's events around that time instead, and in either case it fits the view
        /// to the result.
        /// </summary>
        public async Task PlotTrip(DateTime date, Guid vehicleId, PlottableEntityRoot root)
        {
            try
            {
                IsLoading = true;
                // Start and end date are both set to the same day; ordering by start time
                // descending with $top=1 returns only the latest trip that matches.
                var tripList = await WelteRoClient.Instance.GetList<Trip>($"Trips?$format=json&$orderby=startUtcTimestamp desc&utcStartDate={date.GetODataDateString()}&utcEndDate={date.GetODataDateString()}&vehicle_Id={vehicleId}&$skip=0&$top=1");
                var trip = tripList?.FirstOrDefault();
                if (trip != null)
                {
                    (await PlotHelper.PlotTrip(ObjectPlotter, trip, root)).FitAndZoom(true);
                }
                else
                {
                    //We don't have a valid trip, plot it from events (probably from event if we got here)
                    var dateStart = date.AddHours(-1);
                    // The fallback window is one hour each side of the date; for example 14:30
                    // gives events from 13:30 to 15:30 for the vehicle.
                    var dateEnd = date.AddHours(1);
                    (await PlotHelper.PlotEvents(ObjectPlotter, dateStart, dateEnd, vehicleId, root, ShowExceptions)).FitAndZoom(true);
                }
            }
            catch (Exception ex)
            {
                SetError(AppResources.ErrorMessageErrorPlottingTrip + ":", ex);
            }
            finally
            {
                IsLoading = false;
                ObjectPlotter.DebugInternalMapObjects();
            }
        }

        /// <summary>
        /// The root entity supplies the date and vehicle to search with, and the trip is attached
        /// under that root; this throws if CurrentlyPlottedEntity is null.
        /// </summary>
        private async Task PlotRelatedTrip()
        {
            var (date, vehicleId) = CurrentlyPlottedEntity.GetParametersForTripSelection();
            await PlotTrip(date, vehicleId, CurrentlyPlottedEntity);
        }

        /// <summary>
        /// Makes an alert the root of the screen. It waits for the map, clears related entities,
        /// creates and plots the alert and fits to it, then adds the related trip when ShowTrip is
        /// on.
        /// </summary>
        public async Task PlotAlert(Alert alert)
        {
            if (!await ObjectPlotter.AwaitMapReady())
            {
                SetError(AppResources.ErrorMessageMapNotReady);
                return;
            }
            //Remove all from map, if the screen is shownspecifically for this alert
            //user can still plot stuff after that on the map which will be added to relatedevents
            ObjectPlotter.PlottableEntities.RemoveRelatedEntities(false);
            // This method never sets IsLoading to true, but the finally block still resets it to
            // false.
            try
            {
                if (alert != null)
                {
                    // A null parent makes the alert a root entity rather than a child of another
                    // plotted item.
                    CurrentlyPlottedEntity = ObjectPlotter.CreatePlottableEntity(alert, null);
                    CurrentlyPlottedEntity.Plot(false);
                    CurrentlyPlottedEntity.FitAndZoom();

                    if (ShowTrip)
                    {
                        //Need to add after because we do the check in .Plot() if trip ias currently shown
                        await PlotRelatedTrip();
                    }
                }
            }
            catch (Exception ex)
            {
                SetError(AppResources.ErrorMessageErrorPlottingTrip + ":", ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Same flow as PlotAlert, but the root is a new one-event EventList marked
        /// IsSingleException; GetEventListFromEvent prefers this list for the event.
        /// </summary>
        public async Task PlotException(Event @event)
        {
            if (!await ObjectPlotter.AwaitMapReady())
            {
                SetError(AppResources.ErrorMessageMapNotReady);
                return;
            }
            //Remove all from map, if the screen is shownspecifically for this exception
            //user can still plot stuff after that on the map which will be added to relatedevents
            ObjectPlotter.PlottableEntities.RemoveRelatedEntities(false);
            try
            {
                if (@event != null)
                {
                    // The as-cast yields null if the plotter returns another entity type; then
                    // nothing is plotted and CurrentlyPlottedEntity keeps its previous value, yet
                    // a related trip is still requested.
                    var eventList = ObjectPlotter.CreatePlottableEntity(new EventList(new List<Event> { @event }) { IsSingleException = true }, null) as PlottableEntityEventList;
                    if (eventList != null)
                    {
                        eventList.ShowExceptions = true;
                        CurrentlyPlottedEntity = eventList;
                        CurrentlyPlottedEntity.Plot(false);
                        CurrentlyPlottedEntity.FitAndZoom();
                    }

                    if (ShowTrip)
                    {
                        //Need to add after because we do the check in .Plot() if trip ias currently shown
                        await PlotRelatedTrip();
                    }
                }
            }
            catch (Exception ex)
            {
                SetError(AppResources.ErrorMessageErrorPlottingTrip + ":", ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Replots a place entry/exit's own events without its trip, used when ShowTrip is turned
        /// off. It needs _currentPlaceEntryExit, which PlotPlaceEntryExit sets; otherwise it does
        /// nothing.
        /// </summary>
        private async Task PlotEntryExitEvents(PlottableEntityPlaceEntryExit tripPlace)
        {
            try
            {
                IsLoading = true;
                if (tripPlace != null && _currentPlaceEntryExit != null)
                {
                    await PlotHelper.PlotPlaceEntryExitEventsWithoutPlace(ObjectPlotter, _currentPlaceEntryExit, tripPlace);
                    tripPlace.Plot(false);
                    tripPlace.FitAndZoom(true);
                }
            }
            catch (Exception ex)
            {
                SetError(AppResources.ErrorMessageErrorPlottingEntryExitEvents + ":", ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Last entry/exit passed to PlotPlaceEntryExit, kept so that PlotEntryExitEvents can
        /// refetch its events later.
        /// </summary>
        GeofenceEntryExit _currentPlaceEntryExit;
        public async Task PlotPlaceEntryExit(GeofenceEntryExit placeEntryExit)
        {
            if (!await ObjectPlotter.AwaitMapReady())
            {
                SetError(AppResources.ErrorMessageMapNotReady);
                return;
            }
            // Stored before the map is cleared and before plotting, so it is set even if the
            // plotting below fails.
            _currentPlaceEntryExit = placeEntryExit;
            //Remove all from map, if the screen is shownspecifically for this place entry exit
            //user can still plot stuff after that on the map which will be added to relatedevents
            ObjectPlotter.PlottableEntities.RemoveRelatedEntities(false);
            try
            {
                IsLoading = true;
                // The helper returns the entity without drawing it; Plot and FitAndZoom here draw
                // it and fit the view before the optional related trip is added.
                CurrentlyPlottedEntity = await PlotHelper.PlotPlaceEntryExit(ObjectPlotter, placeEntryExit);
                CurrentlyPlottedEntity.Plot(false);
                CurrentlyPlottedEntity.FitAndZoom(true);
                if (ShowTrip)
                {
                    //Need to add after because we do the check in .Plot() if trip ias currently shown
                    await PlotRelatedTrip();
                }
            }
            catch (Exception ex)
            {
                SetError(AppResources.ErrorMessageErrorPlottingPlaceEntryExits + ":", ex);
            }
            finally
            {
                IsLoading = false;
                ObjectPlotter.DebugInternalMapObjects();
            }
        }

        /// <summary>
        /// Makes a trip the root. It clears related entities, plots the trip with the current
        /// exceptions setting, sets the root, adds place entry/exits when enabled and fits the view
        /// last.
        /// </summary>
        public async Task PlotTrip(Trip trip)
        {
            if (!await ObjectPlotter.AwaitMapReady())
            {
                SetError(AppResources.ErrorMessageMapNotReady);
                return;
            }
            //Remove all from map, if the screen is shown specifically for this trip
            //user can still plot stuff after that on the map which will be added to relatedevents
            ObjectPlotter.PlottableEntities.RemoveRelatedEntities(false);
            // Unlike the other Plot* entry points, IsLoading is set to true before the try, so it
            // is on for the whole plotting run.
            IsLoading = true;
            try
            {
                var plottedTrip = await PlotHelper.PlotTrip(ObjectPlotter, trip, null, ShowExceptions);
                CurrentlyPlottedEntity = plottedTrip; //We must know which trip are we curretly plotting for entry exits
                
                //We plot place entry exits now (because we might have created the currentlyPlottedEntity in the first run)
                //Hide/show trip doesn't remove place entry exits, so we can just use this.currentlyPlottedEntity to access it
                if (ShowPlaceEntryExits)
                {
                    await PlotPlaceEntryExits();
                }

                // Fitting happens after place entry/exits are added, so the final view is set once
                // the extra markers have been plotted.
                plottedTrip.FitAndZoom();
            }
            catch (Exception ex)
            {
                SetError(AppResources.ErrorMessageErrorPlottingTrip + ":", ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Returns the plotted trip and, when none exists and ShowTrip is off, turns the trip on
        /// through the awaiting internal path before looking again. If ShowTrip is already on but
        /// no trip is plotted, it returns null.
        /// </summary>
        private async Task<PlottableEntityTrip> GetPlottedTripAndShowIfNotShown()
        {
            var trip = GetPlottedTrip();
            if (trip == null && !ShowTrip)
            {
                await SetShowTripInternal(true);

                trip = GetPlottedTrip();
            }
            return trip;
        }

        /// <summary>
        /// The root itself counts when it is a trip; otherwise the first trip among its related
        /// trips is used, or null.
        /// </summary>
        private PlottableEntityTrip GetPlottedTrip()
        {
            var trip = CurrentlyPlottedEntity as PlottableEntityTrip;
            if (trip != null)
            {
                return trip;
            }
            return CurrentlyPlottedEntity?.RelatedTrips?.Entities.FirstOrDefault() as PlottableEntityTrip;
        }

        /// <summary>
        /// Loads the place entry/exits that overlap the plotted trip and attaches each to the root.
        /// It first makes sure a trip is shown, since the trip supplies the vehicle and the time
        /// window.
        /// </summary>
        private async Task PlotPlaceEntryExits()
        {
            if (!await ObjectPlotter.AwaitMapReady())
            {
                SetError(AppResources.ErrorMessageMapNotReady);
                return;
            }

            if (CurrentlyPlottedEntity == null)
            {
                SetError(AppResources.ErrorMessageNoTripSelected);
                return;
            }
            try
            {
                IsLoading = true;

                //we need to plot a trip because we are going to plot into related stuff of the trip
                //hence, we need a plotted trip
                var trip = await GetPlottedTripAndShowIfNotShown();
                if (trip != null)
                {
                    var zenmefenTrip = trip.Trip;
                    // The filter keeps a record when its entry or its exit falls within the trip's
                    // start and end, so stays that begin before or end after the trip are
                    // included.
                    var placeEntryExits = await WelteRoClient.Instance.GetList<GeofenceEntryExit>($"GeofenceEntryExits?$filter=vehicle_Id eq {zenmefenTrip.Vehicle_Id} and ((entryUtcTimestamp ge {zenmefenTrip.StartUtcTimestamp.GetODataDateString()} and entryUtcTimestamp le {zenmefenTrip.EndUtcTimestamp.GetODataDateString()}) or (exitUtcTimestamp ge {zenmefenTrip.StartUtcTimestamp.GetODataDateString()} and exitUtcTimestamp le {zenmefenTrip.EndUtcTimestamp.GetODataDateString()}))&$orderby=entryUtcTimestamp");
                    if (placeEntryExits.Count > 0)
                    {
                        var tasks = new List<Task>();
                        foreach (var placeEntryExit in placeEntryExits)
                        {
                            // Each entry/exit is prepared on a thread-pool task in parallel, and
                            // only the drawing is handed to the main thread.
                            tasks.Add(Task.Run(async () =>
                            {
                                var plottedEntryExit = await PlotHelper.PlotPlaceEntryExit(ObjectPlotter, placeEntryExit, false, CurrentlyPlottedEntity);

                                // BeginInvokeOnMainThread queues the Plot call and returns at
                                // once, so WhenAll can finish before every marker is drawn.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    plottedEntryExit.Plot();
                                });
                            }));
                        }

                        await Task.WhenAll(tasks);
                    }
                }
            }
            catch (Exception ex)
            {
                SetError(AppResources.ErrorMessageErrorPlottingPlaceEntryExits + ":", ex);
            }
            finally
            {
                IsLoading = false;
                ObjectPlotter.DebugInternalMapObjects();
            }
        }

        /// <summary>
        /// Loads the alerts raised by the plotted trip's vehicle between the trip's start and end
        /// and plots each as a child of the root. Like PlotPlaceEntryExits, it shows the trip first
        /// if needed.
        /// </summary>
        private async Task PlotAlerts()
        {
            if (!await ObjectPlotter.AwaitMapReady())
            {
                SetError(AppResources.ErrorMessageMapNotReady);
                return;
            }

            if (CurrentlyPlottedEntity == null)
            {
                SetError(AppResources.ErrorMessageNoTripSelected);
                return;
            }
            try
            {
                IsLoading = true;
                //we need to plot a trip because we are going to plot into related stuff of the trip
                //hence, we need a plotted trip

                var trip = await GetPlottedTripAndShowIfNotShown();
                if (trip != null)
                {
                    var zenmefenTrip = trip.Trip;

                    var alerts = await WelteRoClient.Instance.GetList<Alert>($"Alerts?$filter=vehicle_Id eq {zenmefenTrip.Vehicle_Id} and eventUtcTimestamp ge {zenmefenTrip.StartUtcTimestamp.GetODataDateString()} and eventUtcTimestamp le {zenmefenTrip.EndUtcTimestamp.GetODataDateString()}&$orderby=eventUtcTimestamp");
                    if (alerts.Count > 0)
                    {
                        foreach (var alert in alerts)
                        {
                            // Alerts are created and plotted one at a time on the calling context,
                            // unlike the parallel place entry/exit loading.
                            ObjectPlotter.CreatePlottableEntity(alert, CurrentlyPlottedEntity).Plot(false);
                        }
                        // The fit covers only the related alerts, and only when at least one alert
                        // was returned.
                        CurrentlyPlottedEntity.RelatedAlerts.FitAndZoom();
                    }
                }
            }
            catch (Exception ex)
            {
                SetError(AppResources.ErrorMessageErrorPlottingAlerts + ":", ex);
            }
            finally
            {
                IsLoading = false;
                ObjectPlotter.DebugInternalMapObjects();
            }
        }
    }
}
