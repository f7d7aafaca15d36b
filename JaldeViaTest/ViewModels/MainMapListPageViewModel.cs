/*
 * Builds the data behind the main map list page from the entities on the map singleton's view
 * model: trips, last known vehicle positions, single-exception events, alerts with coordinates and
 * places, plus a picker with one item per list showing its count. UpdateValues rebuilds every
 * collection and then the picker labels; it runs at construction and whenever the map reports
 * removed objects, after which OnObjectRemoved is raised. Live tracking updates replace vehicle
 * positions in place. Selection mode is mirrored into the current nested list view model, and the
 * trip and exception lookups serve the nested views.
 */
using Common;
using MapControl.Logic.Maps;
using WelteRo.Models;
using JaldeVia.Test.Interfaces;
using JaldeVia.Test.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JaldeVia.Test.ViewModels
{
    public class MainMapListPageViewModel : ViewModelBase
    {
        #region Fields
        private ObservableCollection<MainMapListPageEntityPickerItem> entityPickerItems;
        private MainMapListPageEntityPickerItem selectedEntityPickerItem;
        private ObservableCollection<Trip> trips;
        private ObservableCollection<LastKnownPosition> vehicles;
        private ObservableCollection<Event> exceptions;
        private ObservableCollection<Place> places;
        private ObservableCollection<Alert> alerts;
        private bool _isSelectionModeEnabled;
        private bool isAtLeastOneElementSelected;
        
        // these lists are retrieved from the map view model
        private List<EventList> allEventLists;
        /// <summary>
        /// Subset of allEventLists filled by GetExceptions: only lists flagged IsSingleException
        /// that hold at least one event.
        /// </summary>
        private List<EventList> allExceptionEventLists;
        #endregion Fields

        #region Properties
        public ObservableCollection<MainMapListPageEntityPickerItem> EntityPickerItems
        {
            get { return entityPickerItems; }
            set { SetField(ref entityPickerItems, value); }
        }
        public MainMapListPageEntityPickerItem SelectedEntityPickerItem
        {
            get { return selectedEntityPickerItem; }
            set { SetField(ref selectedEntityPickerItem, value); }
        }
        public ObservableCollection<Trip> Trips
        {
            get { return trips; }
            set { SetField(ref trips, value); }
        }
        public ObservableCollection<LastKnownPosition> Vehicles
        {
            get { return vehicles; }
            set { SetField(ref vehicles, value); }
        }
        public ObservableCollection<Event> Exceptions
        {
            get { return exceptions; }
            set { SetField(ref exceptions, value); }
        }
        public ObservableCollection<Place> Places
        {
            get { return places; }
            set { SetField(ref places, value); }
        }
        public ObservableCollection<Alert> Alerts
        {
            get { return alerts; }
            set { SetField(ref alerts, value); }
        }
        // used to know if we are in selection mode
        public bool IsSelectionModeEnabled
        {
            get { return _isSelectionModeEnabled; }
            set
            {
                // The nested view model and IsAtLeastOneElementSelected are updated after SetField
                // whatever it returns, so setting the same value again still pushes it to the
                // current nested list.
                SetField(ref _isSelectionModeEnabled, value);
                if(CurrentNestedViewModel != null)
                {
                    CurrentNestedViewModel.IsSelectionModeEnabled = value;
                }
                // if we are disabling the selection mode, then we also need to reset IsAtLeastOneElementSelected
                if(!value)
                {
                    IsAtLeastOneElementSelected = false;
                }
            }
        }
        // used to know if we have at least one element marked as selected
        public bool IsAtLeastOneElementSelected
        {
            get { return isAtLeastOneElementSelected; }
            set 
            { 
                SetField(ref isAtLeastOneElementSelected, value); 
            }
        }
        /// <summary>
        /// Plain auto-property with no change notification; it stays null until assigned from
        /// outside, which is why the selection setter checks it.
        /// </summary>
        public IMainMapListNestedViewModel CurrentNestedViewModel { get; set; }
        #endregion Properties

        #region Constructor
        public MainMapListPageViewModel()
        {
            // EntityPickerItems must exist before InitPickerValues clears it. Alerts is not
            // created here; it stays null until GetAllLists runs inside InitPickerValues, which
            // happens before any count is read.
            Vehicles = new ObservableCollection<LastKnownPosition>();
            Trips = new ObservableCollection<Trip>();
            Exceptions = new ObservableCollection<Event>();
            Places = new ObservableCollection<Place>();
            EntityPickerItems = new ObservableCollection<MainMapListPageEntityPickerItem>();
            InitPickerValues();
            // Both removal events funnel into HandleObjectRemoved; the removed object passed with
            // OnObjectRemoved is ignored and everything is rebuilt.
            MainMapMapPageViewModel.Instance.MapViewModel.OnObjectRemoved += (o) =>
            {
                HandleObjectRemoved();
            };
            MainMapMapPageViewModel.Instance.MapViewModel.OnMultipleObjectsRemoved += () =>
            {
                HandleObjectRemoved();
            };
            MainMapMapPageViewModel.Instance.MapViewModel.OnActiveTrackingPositionsUpdated += MapViewModel_OnActiveTrackingPositionsUpdated;
        }

        /// <summary>
        /// Because some objects on the map are removed we need to update all values
        /// </summary>
        void HandleObjectRemoved()
        {
            // Rebuilding first means handlers of OnObjectRemoved already see the new collections
            // and counts.
            UpdateValues();
            OnObjectRemoved?.Invoke();
        }

        #endregion Constructor

        #region Events
        public event Action OnObjectRemoved;

        /// <summary>
        /// Each new position replaces the entry with the same Vehicle_Id by index, which
        /// ObservableCollection reports as a Replace that the vehicles list view model uses to
        /// refresh its row. Positions for vehicles not in Vehicles are dropped.
        /// </summary>
        void MapViewModel_OnActiveTrackingPositionsUpdated(List<LastKnownPosition> newPositions, List<LastKnownPosition> oldPositions)
        {
            foreach(var newPosition in newPositions)
            {
                var vehicle = Vehicles.FirstOrDefault(p => p.Vehicle_Id == newPosition.Vehicle_Id);
                if (vehicle != null)
                {
                    var index = Vehicles.IndexOf(vehicle);
                    if (index >= 0)
                    {
                        Vehicles[index] = newPosition;
                    }
                }
            }
        }
        #endregion Events

        #region Methods

        #region Init And Update Picker Values
        /// <summary>
        /// Adds the five picker items with empty descriptions, lets UpdateValues fill in names and
        /// counts, then selects the first item, the Trip item. On this first run
        /// SelectedEntityPickerItem is still null, so UpdatePickerValues schedules no delayed
        /// reselection.
        /// </summary>
        void InitPickerValues()
        {
            try
            {
                // init entityPickerItems

                // clear current entityPickerItems
                EntityPickerItems.Clear();

                // add Trip
                EntityPickerItems.Add(new MainMapListPageEntityPickerItem() { Description = "", EntityId = Constants.ENTITY_TRIP });

                // add Vehicle
                EntityPickerItems.Add(new MainMapListPageEntityPickerItem() { Description = "", EntityId = Constants.ENTITY_VEHICLE });

                // add Exceptions
                EntityPickerItems.Add(new MainMapListPageEntityPickerItem() { Description = "", EntityId = Constants.ENTITY_EXCEPTION });

                // add Alerts
                EntityPickerItems.Add(new MainMapListPageEntityPickerItem() { Description = "", EntityId = Constants.ENTITY_ALERT });

                // add Places
                EntityPickerItems.Add(new MainMapListPageEntityPickerItem() { Description = "", EntityId = Constants.ENTITY_PLACE });

                // get the collections with the actual values
                UpdateValues();

                // select the first available entity in entityPickerItems
                SelectedEntityPickerItem = EntityPickerItems.FirstOrDefault();
            }
            catch (Exception e)
            {
                // A failure anywhere in the block, including the map lookups inside UpdateValues,
                // is passed to SetError. Picker items added before the failure stay in place.
                SetError(JaldeVia.Test.Resources.AppResources.ErrorMessageFailedToInitEntityPickerItems + ":", e);
            }
        }

        public void UpdateValues()
        {
            // GetAllLists must come first because the picker labels read the counts of the
            // collections it rebuilds.
            GetAllLists();
            UpdatePickerValues();
        }

        /// <summary>
        /// Update Description value in entityPickerItems
        /// </summary>
        void UpdatePickerValues()
        {
            // Update Picker Values
            SetPickerItemValue(Constants.ENTITY_TRIP, JaldeVia.Test.Resources.AppResources.Trips, Trips.Count);
            // Each label becomes the resource text followed by the count in parentheses; for
            // example, 4 vehicles give the vehicles text plus " (4)".
            SetPickerItemValue(Constants.ENTITY_VEHICLE, JaldeVia.Test.Resources.AppResources.Vehicles, Vehicles.Count);
            SetPickerItemValue(Constants.ENTITY_EXCEPTION, JaldeVia.Test.Resources.AppResources.Exceptions, Exceptions.Count);
            SetPickerItemValue(Constants.ENTITY_ALERT, JaldeVia.Test.Resources.AppResources.Alerts, Alerts.Count);
            SetPickerItemValue(Constants.ENTITY_PLACE, JaldeVia.Test.Resources.AppResources.Places, Places.Count);

            // this is needed to force the Picker to refresh
            var previousSelectedItem = SelectedEntityPickerItem;
            // Wraps the same item objects in a new collection instance, so the picker is handed a
            // different collection than before.
            EntityPickerItems = new ObservableCollection<MainMapListPageEntityPickerItem>(EntityPickerItems);
            if (previousSelectedItem != null)
            {
                // Xamarin picker does not refresh itself directily when I update EntityPickerItems
                // So it is needed to delay and restore the selected item
                Task.Run(async () =>
                {
                    // This runs on a task that is not awaited, so UpdatePickerValues returns at
                    // once. After the 500 ms delay, the selection is set to the item with the
                    // previous EntityId in whatever collection EntityPickerItems holds at that
                    // time.
                    await Task.Delay(500);
                    SelectedEntityPickerItem = EntityPickerItems.FirstOrDefault(e => e.EntityId == previousSelectedItem.EntityId);
                });
            }
        }

        void SetPickerItemValue(Guid entityId, string description, int value)
        {
            // An entityId with no matching picker item leaves the items unchanged.
            var item = EntityPickerItems.FirstOrDefault(i => i.EntityId == entityId);
            if (item != null)
            {
                item.Description = string.Format("{0} ({1})", description, value);
            }
        }
        #endregion Init And Update Picker Values

        #region Update List Values
        /// <summary>
        /// Build all collections
        /// </summary>
        void GetAllLists()
        {
            // allEventLists is fetched first because GetExceptions iterates over it.
            allEventLists = MainMapMapPageViewModel.Instance.GetEntityListByType<EventList>();
            GetExceptions();
            // Each list is a fresh collection built from the map's current entities, replacing the
            // previous instance rather than updating it.
            Vehicles = new ObservableCollection<LastKnownPosition>(MainMapMapPageViewModel.Instance.GetEntityListByType<LastKnownPosition>());
            Trips = new ObservableCollection<Trip>(MainMapMapPageViewModel.Instance.GetEntityListByType<Trip>());
            Places = new ObservableCollection<Place>(MainMapMapPageViewModel.Instance.GetEntityListByType<Place>());
            // Alerts missing either Latitude or Longitude are left out, so they are neither listed
            // nor counted in the picker.
            Alerts = new ObservableCollection<Alert>(MainMapMapPageViewModel.Instance.GetEntityListByType<Alert>().Where(e => e.Latitude != null && e.Longitude != null));
        }

        /// <summary>
        /// Retrieve all Exceptions from the Map.
        /// Needed when EntityPickerItems.Type == EXCEPTIONS
        /// </summary>
        void GetExceptions()
        {
            // Both lists are rebuilt together. For each qualifying EventList, its first event goes
            // into Exceptions, so the two lists keep the same order and length.
            allExceptionEventLists = new List<EventList>();
            var exceptionEvents = new List<Event>();
            foreach (var eventList in allEventLists)
            {
                if(eventList.IsSingleException && eventList.Events.Count > 0)
                {
                    allExceptionEventLists.Add(eventList);
                    exceptionEvents.Add(eventList.Events.FirstOrDefault());
                }
            }
            Exceptions = new ObservableCollection<Event>(exceptionEvents);
        }

        /// <summary>
        /// Get ExceptionEventList by event
        /// Needed to find the EventList containing a specific even
        /// </summary>
        /// <param name="theEvent"></param>
        /// <returns></returns>
        public EventList GetExceptionEventListByEvent(Event theEvent)
        {
            // Returns the first exception list whose events contain theEvent by the == operator,
            // or null when none do.
            return allExceptionEventLists.FirstOrDefault(e => e.Events.Any(ee => ee == theEvent));
        }

        /// <summary>
        /// Helper method to return the EventList related to a Trip
        /// </summary>
        /// <param name="trip"></param>
        /// <returns></returns>
        public EventList GetEventListForTrip(Trip trip)
        {
            // Returns the first event list whose ParentTripId equals the trip's Id, or null. The
            // trips list view model uses this to plot a selected trip.
            return allEventLists.FirstOrDefault(e => e.ParentTripId == trip.Id);
        }
        #endregion
        #endregion Methods
    }
}
