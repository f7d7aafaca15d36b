/*
 * Carries the filter state for a fact or statistic view: one selected entity, a time mode, and the
 * current fact and statistic. The four selection setters exclude each other: assigning a non-null
 * vehicle, vehicle group, place or place group clears the other three, sets FactMode to match and
 * copies the entity's description. SetVehicleById and SetPlaceById load an entity from
 * WelteRoClient and pass it through those setters. GetCopy produces a snapshot whose DateTimeMode
 * can be changed on its own.
 */
using WelteRo.ApiAccess;
using WelteRo.Models;
using Common;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using JaldeVia.Test.Logic.DateTimeModes;


namespace JaldeVia.Test.Models
{
    public class FactStatisticProperties : ModelBase
    {
        private VehicleGroup selectedVehicleGroup;
        /// <summary>
        /// Clearing the other selections passes null, which skips their own clearing block, so the
        /// cascade stops after one level. Assigning null here leaves FactMode and
        /// SelectedEntityDescription unchanged.
        /// </summary>
        public VehicleGroup SelectedVehicleGroup { get => selectedVehicleGroup; set { SetField(ref selectedVehicleGroup, value); if (value != null) { SelectedVehicle = null; SelectedPlace = null; SelectedPlaceGroup = null; FactMode = Constants.FACT_MODE_VEHICLE_GROUP; SelectedEntityDescription = SelectedVehicleGroup.Description; } } }

        private Vehicle selectedVehicle;
        public Vehicle SelectedVehicle { get => selectedVehicle; set { SetField(ref selectedVehicle, value); if (value != null) { SelectedVehicleGroup = null; SelectedPlace = null; SelectedPlaceGroup = null; FactMode = Constants.FACT_MODE_SINGLE_VEHICLE; SelectedEntityDescription = SelectedVehicle.Description; } } }

        private PlaceGroup selectedPlaceGroup;
        public PlaceGroup SelectedPlaceGroup { get => selectedPlaceGroup; set { SetField(ref selectedPlaceGroup, value); if (value != null) { SelectedVehicleGroup = null; SelectedVehicle = null; SelectedPlace = null; FactMode = Constants.FACT_MODE_PLACE_GROUP; SelectedEntityDescription = SelectedPlaceGroup.Description; } } }

        private Place selectedPlace;
        public Place SelectedPlace { get => selectedPlace; set { SetField(ref selectedPlace, value); if (value != null) { SelectedVehicleGroup = null; SelectedVehicle = null; SelectedPlaceGroup = null; FactMode = Constants.FACT_MODE_SINGLE_PLACE ; SelectedEntityDescription = SelectedPlace.Description; } } }

        private DateTimeMode dateTimeMode;
        /// <summary>
        /// On the first read with no mode set, the getter stores a copy of the last-24-hours mode
        /// from DateTimeModeRepository, so a new instance starts with that window.
        /// </summary>
        public DateTimeMode DateTimeMode { get { if (dateTimeMode == null) DateTimeMode = DateTimeModeRepository.Instance.GetModeCopyById(Constants.DATE_TIME_MODE_LAST_24H); return dateTimeMode; } set => SetField(ref dateTimeMode, value); }

        private VehicleFact currentFact;
        public VehicleFact CurrentFact { get => currentFact; set => SetField(ref currentFact, value); }

        private Statistic currentStatistic;
        public Statistic CurrentStatistic { get => currentStatistic; set => SetField(ref currentStatistic, value); }

        private Guid factMode;
        /// <summary>
        /// The selection setters and GetCopy are the only places that assign this.
        /// </summary>
        public Guid FactMode { get => factMode; private set => SetField(ref factMode, value); }

        public INavigation Navigation { get; set; }

        private string selectedEntityDescription;
        public string SelectedEntityDescription { get => selectedEntityDescription; set => SetField(ref selectedEntityDescription, value); }

        public FactStatisticProperties()
        {

        }

        public FactStatisticProperties GetCopy()
        {
            // Only DateTimeMode is copied through its own GetCopy; the other members are assigned
            // as they are, and Navigation is not carried over. The non-null selection runs its
            // setter again in the new object, which derives FactMode and SelectedEntityDescription
            // afresh.
            return new FactStatisticProperties()
            {
                DateTimeMode = DateTimeMode.GetCopy(),
                FactMode = FactMode,
                SelectedPlace = SelectedPlace,
                SelectedPlaceGroup = SelectedPlaceGroup,
                SelectedVehicle = SelectedVehicle,
                SelectedVehicleGroup = SelectedVehicleGroup,
                CurrentFact = CurrentFact,
                CurrentStatistic = CurrentStatistic
            };
        }

        public async Task SetVehicleById(Guid vehicleId)
        {
            try
            {
                // The entity is requested by the Vehicles(<id>) key path. A null result is turned
                // into an exception, so not-found and request failures both end in the catch
                // below.
                var vehicle = await WelteRoClient.Instance.GetSingle<Vehicle>($"Vehicles({vehicleId.ToString()})");
                if (vehicle == null) throw new Exception("Vehicle not found");
                SelectedVehicle = vehicle;
            }
            catch (Exception ex)
            {
                // Failures are only written to the console and are not rethrown. The selection
                // keeps its previous value, and the caller cannot tell that the call failed.
                System.Console.WriteLine($"Error getting vehicle by id {vehicleId}, ex: {ex}");
            }
        }

        public async Task SetPlaceById(Guid placeId)
        {
            try
            {
                var place = await WelteRoClient.Instance.GetSingle<Place>($"Places({placeId.ToString()})");
                if (place == null) throw new Exception("Place not found");
                SelectedPlace = place;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine($"Error getting vehicle by id {placeId}, ex: {ex}");
            }
        }
    }
}
