/*
 * Keeps one template list of fact entries, each an id with a localized description, and hands out
 * fresh copies of them grouped by the kind of subject shown: a single vehicle, a vehicle group, a
 * place or a place group. The single instance is created lazily through Instance, and creating it
 * builds the templates straight away. Every grouped getter looks its ids up through
 * GetFactCopyById, so callers get new objects on each call. Rebuilding the templates with
 * InitTemplatesForCurrentLanguage changes only copies made after it runs.
 */
using Common;
using WelteRo.Models;
using JaldeVia.Test.Models;
using JaldeVia.Test.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using static Common.Constants;

namespace JaldeVia.Test.Logic.Facts
{
    public class FactRepository
    {
        /// <summary>
        /// Created on the first read of Instance and reused after that.
        /// </summary>
        private static FactRepository instance = null;

        /// <summary>
        /// Master entries that are only ever copied out, never returned directly, so changes to a
        /// returned fact never reach this list.
        /// </summary>
        private List<VehicleFact> allFactsTemplate;

        /// <summary>
        /// The first read runs the private constructor, so the templates exist before any getter
        /// can be called.
        /// </summary>
        public static FactRepository Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FactRepository();
                }
                return instance;
            }
        }

        /// <summary>
        /// Created once with the repository; this class only exposes it and does not call it.
        /// </summary>
        public FactResolver FactResolver { get; private set; }

        private FactRepository()
        {
            FactResolver = new FactResolver();

            InitTemplatesForCurrentLanguage();
        }

        /// <summary>
        /// Descriptions are read from the resource strings each time this runs, so calling it again
        /// rebuilds the list with whatever those resources return then. Facts copied out earlier
        /// keep their old text.
        /// </summary>
        public void InitTemplatesForCurrentLanguage()
        {
            allFactsTemplate = new List<VehicleFact>();

            allFactsTemplate.Add(new VehicleFact() { Id = VEHICLE_GROUP_FACT_TRIPS, Description = Resources.AppResources.Trips });
            allFactsTemplate.Add(new VehicleFact() { Id = VEHICLE_GROUP_FACT_ALERTS, Description = Resources.AppResources.Alerts });
            allFactsTemplate.Add(new VehicleFact() { Id = VEHICLE_GROUP_FACT_EXCEPTIONS, Description = Resources.AppResources.Exceptions });
            allFactsTemplate.Add(new VehicleFact() { Id = VEHICLE_GROUP_FACT_DRIVING, Description = Resources.AppResources.Driving });
            allFactsTemplate.Add(new VehicleFact() { Id = VEHICLE_GROUP_FACT_LAST_KNOWN_POSITION, Description = Resources.AppResources.LastKnownPositions });
            allFactsTemplate.Add(new VehicleFact() { Id = VEHICLE_GROUP_FACT_PLACE_ENTRY_EXITS, Description = Resources.AppResources.PlaceEntryExits });
            // Has a different id from the vehicle group entry above but the same description text,
            // so the two can only be told apart by Id.
            allFactsTemplate.Add(new VehicleFact() { Id = PLACE_FACT_ENTRY_EXITS, Description = Resources.AppResources.PlaceEntryExits });
            allFactsTemplate.Add(new VehicleFact() { Id = PLACE_FACT_PLOT, Description = Resources.AppResources.PlotPlace });
            allFactsTemplate.Add(new VehicleFact() { Id = VEHICLE_GROUP_FACT_NOTIFICATIONS_UNREAD_ANYTIME, Description = Resources.AppResources.UnreadNotifications });
            allFactsTemplate.Add(new VehicleFact() { Id = VEHICLE_GROUP_FACT_STATISTICS, Description = Resources.AppResources.Statistics });
            allFactsTemplate.Add(new VehicleFact() { Id = VEHICLE_FACT_UNIT_CONTROLLER, Description = Resources.AppResources.UnitController });

        }

        /// <summary>
        /// Copies only Id and Description into a new object; any other property of VehicleFact is
        /// left at its default. A null input gives null instead of an exception.
        /// </summary>
        private VehicleFact CopyFact(VehicleFact fact)
        {
            if (fact == null)
            {
                return null;
            }

            return new VehicleFact()
            {
                Id = fact.Id,
                Description = fact.Description,
            };
        }

        /// <summary>
        /// Returns a new list holding one copy of each template, in the order they were added.
        /// </summary>
        public List<VehicleFact> GetAllFactCopy()
        {
            var factsCopy = new List<VehicleFact>();
            foreach (var f in allFactsTemplate)
            {
                factsCopy.Add(this.CopyFact(f));
            }

            return factsCopy;
        }

        public VehicleFact GetFactCopyById(Guid factId)
        {
            // Matches on Id and takes the first match; an unknown id gives null, and CopyFact
            // passes that null through.
            var f = allFactsTemplate.FirstOrDefault(ft => ft.Id == factId);
            return this.CopyFact(f);
        }

        /// <summary>
        /// Gives the vehicle group facts without Driving, in this order. Unit Controller is added
        /// last only when that check succeeds.
        /// </summary>
        public List<VehicleFact> GetFactsForSingleVehicle(Vehicle vehicle)
        {
            var result = new List<VehicleFact>()
            {
                GetFactCopyById(VEHICLE_GROUP_FACT_TRIPS),
                GetFactCopyById(VEHICLE_GROUP_FACT_ALERTS),
                GetFactCopyById(VEHICLE_GROUP_FACT_EXCEPTIONS),
                GetFactCopyById(VEHICLE_GROUP_FACT_PLACE_ENTRY_EXITS),
                GetFactCopyById(VEHICLE_GROUP_FACT_LAST_KNOWN_POSITION),
                GetFactCopyById(VEHICLE_GROUP_FACT_NOTIFICATIONS_UNREAD_ANYTIME),
                GetFactCopyById(VEHICLE_GROUP_FACT_STATISTICS),
            };

            // The null test comes first and && short-circuits, so a null vehicle skips the unit
            // controller entry without reading vehicle.Id.
            if (vehicle != null && CommonInfoViewModel.Instance.GetIsUnitControlAvailable(vehicle.Id))
            {
                result.Add(GetFactCopyById(VEHICLE_FACT_UNIT_CONTROLLER));
            }

            return result;
        }

        /// <summary>
        /// Gives the same entries as a single vehicle plus Driving, placed after Exceptions, and
        /// never includes Unit Controller.
        /// </summary>
        public List<VehicleFact> GetFactsForVehicleGroup()
        {
            var result = new List<VehicleFact>()
            {
                GetFactCopyById(VEHICLE_GROUP_FACT_TRIPS),
                GetFactCopyById(VEHICLE_GROUP_FACT_ALERTS),
                GetFactCopyById(VEHICLE_GROUP_FACT_EXCEPTIONS),
                GetFactCopyById(VEHICLE_GROUP_FACT_DRIVING),
                GetFactCopyById(VEHICLE_GROUP_FACT_PLACE_ENTRY_EXITS),
                GetFactCopyById(VEHICLE_GROUP_FACT_LAST_KNOWN_POSITION),
                GetFactCopyById(VEHICLE_GROUP_FACT_NOTIFICATIONS_UNREAD_ANYTIME),
                GetFactCopyById(VEHICLE_GROUP_FACT_STATISTICS),
            };

            return result;
        }

        /// <summary>
        /// Uses the place entry-exit id, not the vehicle group one, even though both carry the same
        /// description.
        /// </summary>
        public List<VehicleFact> GetFactsForPlace()
        {
            var result = new List<VehicleFact>()
            {
                GetFactCopyById(PLACE_FACT_ENTRY_EXITS),
                GetFactCopyById(PLACE_FACT_PLOT)
            };

            return result;
        }

        /// <summary>
        /// Returns the same two facts as GetFactsForPlace, as new copies on each call.
        /// </summary>
        public List<VehicleFact> GetFactsForPlaceGroup()
        {
            var result = new List<VehicleFact>()
            {
                GetFactCopyById(PLACE_FACT_ENTRY_EXITS),
                GetFactCopyById(PLACE_FACT_PLOT)
            };

            return result;
        }
    }
}
