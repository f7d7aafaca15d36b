/*
 * Loads and holds session-wide data for the signed-in user: the user record with its group, units,
 * language and settings, the group's theme and logo, the default vehicle group and the user's
 * feature ids. GetValues runs these steps in a fixed order: clear, fetch the user, apply the
 * theme, then vehicle groups and features. The theme and vehicle-group steps read CurrentUser, so
 * the user fetch must come first. Clearing also empties several finder and favorites view models,
 * and the loaded feature ids drive the feature and command-availability checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using WelteRo;
using WelteRo.ApiAccess;
using WelteRo.Models;
using JaldeVia.Test.Logic;
using JaldeVia.Test.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

using JaldeVia.Test.Models;
using Microsoft.AppCenter.Crashes;
using Common.Customization;

namespace JaldeVia.Test.ViewModels
{
    public class CommonInfoViewModel : ViewModelBase
    {
        public float Dpi { get; set; }
        
        private User currentUser;
        public User CurrentUser
        {
            get { return currentUser; }
            private set { SetField(ref currentUser, value); }
        }
        
        /// <summary>
        /// Reads the backing field directly, so it throws NullReferenceException while no user is
        /// loaded, for example right after ClearExistingValues.
        /// </summary>
        public short CurrentUtcOffset => currentUser.CurrentUtcOffSet;

        private VehicleGroup allVehiclesVehicleGroup;

        public VehicleGroup AllVehiclesVehicleGroup
        {
            get { return allVehiclesVehicleGroup; }
            private set { SetField(ref allVehiclesVehicleGroup, value); }
        }

        private VehicleGroup favoriteVehiclesVehicleGroup;

        public VehicleGroup FavoriteVehiclesVehicleGroup
        {
            get { return favoriteVehiclesVehicleGroup; }
            private set { SetField(ref favoriteVehiclesVehicleGroup, value); }
        }

        private VehicleGroup defaultVehiclesVehicleGroup;
        public VehicleGroup DefaultVehiclesVehicleGroup
        {
            get { return defaultVehiclesVehicleGroup; }
            private set { SetField(ref defaultVehiclesVehicleGroup, value); }
        }
		   
	    private Thickness _safeAreaInsets;
        public Thickness SafeAreaInsets
        {
            get { return _safeAreaInsets; }
            set { SetField(ref _safeAreaInsets, value); }
        }
		
        private ObservableCollection<Guid> _currentUserFeatures;
        public ObservableCollection<Guid> CurrentUserFeatures
        {
            get { return _currentUserFeatures; }
            set { SetField(ref _currentUserFeatures, value); }
        }

        private ThemeManager _themeManager;
        public ThemeManager ThemeManager
        {
            get { return _themeManager; }
            set { SetField(ref _themeManager, value); }
        }

        private static CommonInfoViewModel instance;

        public static CommonInfoViewModel Instance => instance ?? (instance = new CommonInfoViewModel());

        /// <summary>
        /// Private, so the only instance is the one behind Instance. The theme manager gets both
        /// customization flags, and Dpi is copied from App once, here.
        /// </summary>
        private CommonInfoViewModel() : base(skipCommonInfo: true)
        {
            ThemeManager = new ThemeManager(CustomizationSettings.OverrideDefaultsWithCustomTheme, CustomizationSettings.OverrideDefaultMainLogo);
            Dpi = App.Dpi;
        }

        public async Task GetValues(bool forceThemeReload)
        {
            // IsLoading stays true for the whole sequence, and the finally block resets it even on
            // failure. Any exception stops the remaining steps; if GetUserSelf throws, the theme,
            // vehicle groups and features all stay null after the clear.
            IsLoading = true;
            try
            {
                await ClearExistingValues();
                await GetUserSelf();
                await LoadUserTheme(forceThemeReload);

                await GetDefaultVehicleGroup();
                await GetCurrentUserFeatures();
            }
            catch (Exception ex)
            {
                SetError(AppResources.ErrorMessageErrorGettingCommonInfo + ": ", ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// The setters raise change notifications, so bound views see the nulls. Theme settings are
        /// only cleared when asked; GetValues calls this without the argument, so the theme
        /// survives a reload.
        /// </summary>
        public async Task ClearExistingValues(bool clearTheme = false)
        {
            // some values that we wanna make sure were cleared when fetching new
            if (clearTheme == true)
            {
                await ThemeManager.ClearSettings();
            }
            CurrentUser = null;
            CurrentUserFeatures = null;

            AllVehiclesVehicleGroup = null;
            DefaultVehiclesVehicleGroup = null;
            FavoriteVehiclesVehicleGroup = null;
            VehicleGroupFinderPageViewModel.Instance.ClearData();
            VehicleFinderPageViewModel.Instance.ClearData();
            PlaceGroupFinderPageViewModel.Instance.ClearData();
            PlaceFinderPageViewModel.Instance.ClearData();
            FavoritesPageViewModel.Instance.ClearData();
        }

        private async Task GetUserSelf()
        {
            // $select limits the user fields, and $expand pulls in the group with its settings and
            // logo, both unit-of-measure records, the language's right-to-left flag and the user's
            // own settings. The same object is then handed to UserSettings.Load.
            var baseExpression = "Users/_.self?$select=id,description,userGroup_Id,username,firstName,surname,emailAddress,utcOffset,language_Code,unitOfMeasureDistance_Id,unitOfMeasureFluid_Id,utcDaylightSavingOffset,utcDaylightSavingStart,utcDaylightSavingEnd";
            var fullExpression = baseExpression + "&$expand=userGroup($select=id,description,currency_Code,logo;$expand=settings),unitOfMeasureDistance($select=id,description,abbreviation,speedDescription,speedAbbreviation,factor),unitOfMeasureFluid($select=id,description,abbreviation),language($select=rightToLeft),settings";
            var userSelf = await WelteRoClient.Instance.GetSingle<User>(fullExpression);

            CurrentUser = userSelf;
            UserSettings.Load(userSelf);
        }

        private async Task LoadUserTheme(bool forceThemeReload)
        {
            string theme = null;
            // theme stays null when the group, its settings or the matching key is missing, and
            // that null is still passed to the theme manager.
            if (CurrentUser.UserGroup?.Settings != null && CurrentUser.UserGroup.Settings.Any())
            {
                theme = CurrentUser.UserGroup.Settings.FirstOrDefault(s => s.Key == "MZ6_Theme")?.Value;
            }

            // The database theme is only applied when either customization flag is set. The logos
            // are only replaced when the main-logo flag is set.
            if (CustomizationSettings.OverrideDefaultsWithCustomTheme || CustomizationSettings.OverrideDefaultMainLogo)
            {
                await ThemeManager.InitThemeFromDatabase(theme, forceThemeReload);
            }

            if (CustomizationSettings.OverrideDefaultMainLogo)
            {
                await ThemeManager.InitMainLogoWithUserGroupLogo(CurrentUser.UserGroup?.Logo);
                ThemeManager.InitSecondaryLogoWithDefaultLogo();
            }
        }
		
        private async Task GetCurrentUserFeatures()
        {
            var features = await WelteRoClient.Instance.GetList<Guid>($"Features/_.current");
            CurrentUserFeatures = new ObservableCollection<Guid>(features);
        }

        public bool UserHasFeature(string featureId)
        {
            // Parses featureId again for each element, but only when at least one feature is
            // loaded. A string that is not in Guid format then throws FormatException, while with
            // no features loaded the result is simply false.
            return CurrentUserFeatures != null && CurrentUserFeatures.Count > 0 && CurrentUserFeatures.Any(f => f == new Guid(featureId));
        }

        /// <summary>
        /// Trying to get users own UserGroup vehicle group associated with the All Vehicles place group. If this doesn't exist (no vehicles in it),
        /// we'll fallback to his favourite vehicle group.
        /// </summary>
        private async Task GetDefaultVehicleGroup()
        {
            // Each lookup has its own try block, so a failure in the first does not skip the
            // favourite fallback.
            try
            {
                await GetAllVehiclesVehicleGroup();
                DefaultVehiclesVehicleGroup = AllVehiclesVehicleGroup;
            }
            catch (Exception)
            {
                // DefaultVehiclesVehicleGroup was already nulled by ClearExistingValues, so the
                // favourite check below takes over.
                AllVehiclesVehicleGroup = null;
            }
            
            try
            {
                await GetFavoriteVehiclesVehicleGroup();
                if (DefaultVehiclesVehicleGroup == null)
                {
                    DefaultVehiclesVehicleGroup = FavoriteVehiclesVehicleGroup;
                }
            }
            catch (Exception ex)
            {
                // Errors here are only reported to App Center, so DefaultVehiclesVehicleGroup can
                // stay null with no error shown.
                Crashes.TrackError(ex);
            }
        }

        private async Task GetFavoriteVehiclesVehicleGroup()
        {
            // Sorting favourites first and taking one returns a favourite group when one exists,
            // otherwise the first group in the server's order.
            var vehicleGroups = await WelteRoClient.Instance.GetList<VehicleGroup>("VehicleGroups?$orderby=isFavourite desc&$top=1");
            if (vehicleGroups != null && vehicleGroups.Count > 0)
            {
                FavoriteVehiclesVehicleGroup = vehicleGroups.FirstOrDefault();
            }
        }

        private async Task GetAllVehiclesVehicleGroup()
        {
            // The vehicle group is looked up by the user's group id. A null CurrentUser throws
            // here, and the caller catches it.
            AllVehiclesVehicleGroup = await WelteRoClient.Instance.GetSingle<VehicleGroup>($"VehicleGroups({CurrentUser.UserGroup_Id})");
        }

        public List<Position> GetUserMapExtent()
        {
            // All four bounds must be set. The two corners are returned top-left first, then
            // bottom-right.
            if (CurrentUser != null && CurrentUser.DefaultBottomLatitude != null && CurrentUser.DefaultLeftLongitude != null && CurrentUser.DefaultRightLongitude != null && CurrentUser.DefaultTopLatitude != null)
            {
                var mapExtent = new List<Position>();
                mapExtent.Add(new Position((double)CurrentUser.DefaultTopLatitude, (double)CurrentUser.DefaultLeftLongitude));
                mapExtent.Add(new Position((double)CurrentUser.DefaultBottomLatitude, (double)CurrentUser.DefaultRightLongitude));

                return mapExtent;
            }
            // With no stored extent, the fallback box runs from (45, -45) to (-45, 45), spanning
            // 90 degrees each way around 0,0.
            return new List<Position>() { new Position(45, -45), new Position(-45, 45) };
        }

        /// <summary>
        /// Esitmate if the users group has the feature flags that enable him to send commands to any vehicle
        /// </summary>
        /// <param name="selectedVehicleId">id of vehicle</param>
        public bool GetIsUnitControlAvailable(Guid? selectedVehicleId)
        {
            // The result depends only on the loaded feature ids, not on selectedVehicleId, and all
            // three features must be present.
            return
            Instance.UserHasFeature(Feature.UnitController)     &&
            Instance.UserHasFeature(Feature.VehicleEnablement)     &&
            Instance.UserHasFeature(Feature.VehicleRecovery);
        }

        /// <summary>
        /// Esitmate if the users group has any feature flag that might enable him to Poll command to any vehicle
        /// </summary>
        /// <param name="selectedVehicleId">id of vehicle</param>
        public bool GetIsPollAvailable(Guid? selectedVehicleId)
        {
            // Like the unit-control check, selectedVehicleId plays no part. Only the poll feature
            // id is tested.
            return Instance.UserHasFeature(Feature.VehiclePoll);
        }
    }
}
