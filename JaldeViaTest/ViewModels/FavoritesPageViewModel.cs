/*
 * Keeps a single app-wide list of favorite facts for the default vehicle group and refreshes their
 * values. The first GetValues call after sign-in, or after ClearData, builds eight favorites, one
 * per fact constant, all tied to the default group's id, but only once CommonInfoViewModel has a
 * default group. GetValues then sends every favorite that has a group id to the shared fact
 * resolver at once, waits for all of them, and reports any failure through SetError. The IsLoading
 * check, StartLoading and EndLoading keep a second refresh from starting while one is running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Common;
using JaldeVia.Test.Models;
using JaldeVia.Test.Logic.Facts;
using WelteRo.Models;
using Xamarin.Essentials;
using JaldeVia.Test.Resources;

namespace JaldeVia.Test.ViewModels
{
    public class FavoritesPageViewModel : ViewModelBaseWithListRefresh
    {
        private ObservableCollection<Favorite> favorites;
        /// <summary>
        /// Adding or removing favorites raises the ObservableCollection's own change events; the
        /// setter is only for swapping in a whole new collection.
        /// </summary>
        public ObservableCollection<Favorite> Favorites
        {
            get
            {
                return favorites;
            }
            set
            {
                SetField(ref favorites, value);
            }
        }


        private static FavoritesPageViewModel instance;
        /// <summary>
        /// Created on the first read and reused after that; the private constructor leaves this as
        /// the only way to get an instance.
        /// </summary>
        public static FavoritesPageViewModel Instance
        {
            get
            {
                if (instance is null)
                {
                    instance = new FavoritesPageViewModel();
                }

                return instance;
            }
        }

        private FavoritesPageViewModel()
        {
            Favorites = new ObservableCollection<Favorite>();
        }

        private bool isInitialized;
        /// <summary>
        /// Runs once per signed-in user, when the default group is there; ClearData lets the next
        /// user's group fill it again.
        /// </summary>
        private void Initialize()
        {
            if (isInitialized)
            {
                return;
            }

            // With no default group yet, the flag stays false and the list stays empty, so the
            // next GetValues call tries again.
            if(CommonInfoViewModel.Instance.DefaultVehiclesVehicleGroup is not null)
            {
                // The flag is set before the adds so the eight entries are made once per fill.
                // Each entry takes the group's description, or an empty string when that is null,
                // as its first filter label.
                isInitialized = true;
                var defaultVehiclesId = CommonInfoViewModel.Instance.DefaultVehiclesVehicleGroup.Id;

                Favorites.Add(new Favorite { Fact = FactRepository.Instance.GetFactCopyById(Constants.VEHICLE_GROUP_FACT_ALERTS), VehicleGroupId = defaultVehiclesId, FilterDescription1 = CommonInfoViewModel.Instance.DefaultVehiclesVehicleGroup.Description ?? "", FilterDescription2 = AppResources.Today });
                Favorites.Add(new Favorite { Fact = FactRepository.Instance.GetFactCopyById(Constants.VEHICLE_GROUP_FACT_EXCEPTIONS), VehicleGroupId = defaultVehiclesId, FilterDescription1 = CommonInfoViewModel.Instance.DefaultVehiclesVehicleGroup.Description ?? "", FilterDescription2 = AppResources.Today });
                Favorites.Add(new Favorite { Fact = FactRepository.Instance.GetFactCopyById(Constants.VEHICLE_GROUP_FACT_TRIPS), VehicleGroupId = defaultVehiclesId, FilterDescription1 = CommonInfoViewModel.Instance.DefaultVehiclesVehicleGroup.Description ?? "", FilterDescription2 = AppResources.Today });
                Favorites.Add(new Favorite { Fact = FactRepository.Instance.GetFactCopyById(Constants.VEHICLE_GROUP_FACT_DRIVING), VehicleGroupId = defaultVehiclesId, FilterDescription1 = CommonInfoViewModel.Instance.DefaultVehiclesVehicleGroup.Description ?? "", FilterDescription2 = AppResources.Today });
                Favorites.Add(new Favorite { Fact = FactRepository.Instance.GetFactCopyById(Constants.VEHICLE_GROUP_FACT_PLACE_ENTRY_EXITS), VehicleGroupId = defaultVehiclesId, FilterDescription1 = CommonInfoViewModel.Instance.DefaultVehiclesVehicleGroup.Description ?? "", FilterDescription2 = AppResources.Today });
                // The second label is Today for the first five entries and AnyTime for these two.
                // For statistics it is built from the Last and H resources around " 24".
                Favorites.Add(new Favorite { Fact = FactRepository.Instance.GetFactCopyById(Constants.VEHICLE_GROUP_FACT_LAST_KNOWN_POSITION), VehicleGroupId = defaultVehiclesId, FilterDescription1 = CommonInfoViewModel.Instance.DefaultVehiclesVehicleGroup.Description ?? "", FilterDescription2 = AppResources.AnyTime });
                Favorites.Add(new Favorite { Fact = FactRepository.Instance.GetFactCopyById(Constants.VEHICLE_GROUP_FACT_NOTIFICATIONS_UNREAD_ANYTIME), VehicleGroupId = defaultVehiclesId, FilterDescription1 = CommonInfoViewModel.Instance.DefaultVehiclesVehicleGroup.Description ?? "", FilterDescription2 = AppResources.AnyTime });
                Favorites.Add(new Favorite { Fact = FactRepository.Instance.GetFactCopyById(Constants.VEHICLE_GROUP_FACT_STATISTICS), VehicleGroupId = defaultVehiclesId, FilterDescription1 = CommonInfoViewModel.Instance.DefaultVehiclesVehicleGroup.Description ?? "", FilterDescription2 = AppResources.Last + " 24" + AppResources.H });
            }
        }

        /// <summary>
        /// Empties the list and clears the flag, so the next GetValues rebuilds it from whatever
        /// default group is set at that time.
        /// </summary>
        public void ClearData()
        {
            Favorites.Clear();
            isInitialized = false;
        }

        /// <summary>
        /// The refresh hook from the list base class simply runs GetValues.
        /// </summary>
        public override Task RefreshData()
        {
            return GetValues();
        }

        public async Task GetValues()
        {
            // A call that arrives while a load is running returns at once and does not wait for
            // that load.
            if (IsLoading)
            {
                return;
            }

            StartLoading();
            // Initialize runs after StartLoading so the list is built inside the loading window.
            // If the list is still empty, WhenAll gets no tasks and completes at once.
            Initialize();

            var now = DateTime.UtcNow;
            var fromDate = DateTime.UtcNow.AddDays(-1);

            List<Task> tasks = new List<Task>();

            try
            {
                foreach (var f in Favorites)
                {
                    if (f.VehicleGroupId is not null)
                    {
                        // Each request carries the favorite's fact, a group holding only its id,
                        // and the last-24-hours date mode, whatever the favorite's label says. All
                        // tasks start here and run side by side.
                        Task task = FactRepository.Instance.FactResolver.Resolve(new FactStatisticProperties
                        {
                            CurrentFact = f.Fact,
                            SelectedVehicleGroup = new VehicleGroup { Id = (Guid)f.VehicleGroupId },
                            DateTimeMode = Logic.DateTimeModes.DateTimeModeRepository.Instance.GetModeCopyById(Constants.DATE_TIME_MODE_LAST_24H)
                        });

                        tasks.Add(task);
                    }
                }

                // If any resolve fails, the exception from the await lands in the catch below, and
                // the finally still ends loading.
                await Task.WhenAll(tasks);
            }
            catch (Exception ex)
            {
                SetError(AppResources.ErrorMessageFailedToGetFavoriteValues + ":", ex);
            }
            finally
            {
                EndLoading();
            }
        }
    }
}
