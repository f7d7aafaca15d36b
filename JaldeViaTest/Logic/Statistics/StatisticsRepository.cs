/*
 * Holds a fixed catalogue of statistic definitions, each with an id, a localized description and
 * sometimes a DbCode, and returns copies of them grouped by the kind of subject shown. Instance
 * creates one shared repository on first use, but the constructor is public, so other instances
 * can exist, each with its own catalogue. Every grouped getter builds new copies through
 * GetStatisticCopyById. The place and place group getters return empty lists.
 */
using Common;
using JaldeVia.Test.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldeVia.Test.Logic.Statistics
{
    public class StatisticsRepository
    {
        /// <summary>
        /// Set by the first read of Instance and returned on every later read.
        /// </summary>
        private static StatisticsRepository instance = null;
        /// <summary>
        /// Filled once by the constructor; later changes to resource strings do not rebuild it.
        /// </summary>
        private List<Statistic> allStatistics;

        public static StatisticsRepository Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StatisticsRepository();
                }
                return instance;
            }
        }

        /// <summary>
        /// Created once with the repository; this class only exposes it.
        /// </summary>
        public StatisticsResolver StatisticsResolver { get; private set; }

        public StatisticsRepository()
        {
            StatisticsResolver = new StatisticsResolver();

            InitAllStatistics();
        }

        /// <summary>
        /// Only trip count, alerts count, place entry-exit count and exceptions count get a DbCode.
        /// The other four leave DbCode at its default value.
        /// </summary>
        private void InitAllStatistics()
        {
            allStatistics = new List<Statistic>();
            allStatistics.Add(new Statistic() { Id = Constants.STATISTIC_TRIP_COUNT, Description = Resources.AppResources.NumberOfActiveTrips, DbCode = Constants.StatisticsTypeActiveTrips });
            allStatistics.Add(new Statistic() { Id = Constants.STATISTIC_TRIP_DISTANCE, Description = Resources.AppResources.TripDistance });
            allStatistics.Add(new Statistic() { Id = Constants.STATISTIC_ALERTS_COUNT, Description = Resources.AppResources.NumberOfAlerts, DbCode = Constants.StatisticsTypeAlertCount });
            allStatistics.Add(new Statistic() { Id = Constants.STATISTIC_PLACE_ENTRY_EXITS_COUNT, Description = Resources.AppResources.NumberOfPlaceEntryExits, DbCode = Constants.StatisticsTypeGeofenceCount });
            allStatistics.Add(new Statistic() { Id = Constants.STATISTIC_EXCEPTIONS_COUNT, Description = Resources.AppResources.NumberOfExceptions, DbCode = Constants.StatisticsTypeExceptionCount });
            allStatistics.Add(new Statistic() { Id = Constants.STATISTIC_TIME_TRAVELED, Description = Resources.AppResources.TimeTraveled });
            allStatistics.Add(new Statistic() { Id = Constants.STATISTIC_TIME_AVERAGE, Description = Resources.AppResources.AverageTimeTraveled });
            allStatistics.Add(new Statistic() { Id = Constants.STATISTIC_TRIP_DISTANCE_AVERAGE, Description = Resources.AppResources.AverageTripDistance });
        }

        /// <summary>
        /// Copies Id, Description and DbCode into a new object, so changing a returned statistic
        /// leaves the catalogue untouched. A null input gives null.
        /// </summary>
        private static Statistic CopyStatistic(Statistic statistic)
        {
            if (statistic == null)
            {
                return null;
            }

            return new Statistic()
            {
                Id = statistic.Id,
                Description = statistic.Description,
                DbCode = statistic.DbCode
            };
        }

        /// <summary>
        /// An id that is not in the catalogue gives null, because FirstOrDefault yields null and
        /// CopyStatistic passes it through.
        /// </summary>
        public Statistic GetStatisticCopyById(Guid id)
        {
            return CopyStatistic(allStatistics.FirstOrDefault(s => s.Id == id));
        }

        /// <summary>
        /// Returns only the four statistics that have a DbCode, as new copies on each call.
        /// </summary>
        public List<Statistic> GetStatisticsForSingleVehicle()
        {
            var result = new List<Statistic>()
            {
                GetStatisticCopyById(Constants.STATISTIC_TRIP_COUNT),
                GetStatisticCopyById(Constants.STATISTIC_ALERTS_COUNT),
                GetStatisticCopyById(Constants.STATISTIC_PLACE_ENTRY_EXITS_COUNT),
                GetStatisticCopyById(Constants.STATISTIC_EXCEPTIONS_COUNT)
            };

            return result;
        }

        /// <summary>
        /// Returns the same four statistics, in the same order, as GetStatisticsForSingleVehicle.
        /// </summary>
        public List<Statistic> GetStatisticsForVehicleGroup()
        {
            var result = new List<Statistic>()
            {
                GetStatisticCopyById(Constants.STATISTIC_TRIP_COUNT),
                GetStatisticCopyById(Constants.STATISTIC_ALERTS_COUNT),
                GetStatisticCopyById(Constants.STATISTIC_PLACE_ENTRY_EXITS_COUNT),
                GetStatisticCopyById(Constants.STATISTIC_EXCEPTIONS_COUNT)
            };

            return result;
        }

        /// <summary>
        /// Returns a new empty list on each call, so callers may add to it without affecting other
        /// callers.
        /// </summary>
        public List<Statistic> GetStatisticsForPlace()
        {
            var result = new List<Statistic>()
            {
            };

            return result;
        }

        /// <summary>
        /// Like GetStatisticsForPlace, returns a new empty list on each call.
        /// </summary>
        public List<Statistic> GetStatisticsForPlaceGroup()
        {
            var result = new List<Statistic>()
            {
            };

            return result;
        }
    }
}
