/*
 * Builds the statistics page. One of four InitFor overrides fills Statistics with the statistics
 * that fit the selected vehicle, vehicle group, place or place group. RefreshData then resolves
 * every statistic's value in parallel through the shared statistics resolver. Tapping a statistic
 * opens the matching fact list page and hands it a copy of the page's properties. Loading and
 * error state go through the base class's StartLoading, EndLoading, ClearError and SetError.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Common;
using JaldeVia.Test.Logic.Statistics;
using JaldeVia.Test.Models;
using JaldeVia.Test.Pages.Facts.Alerts;
using JaldeVia.Test.Pages.Facts.Exceptions;
using JaldeVia.Test.Pages.Facts.PlaceEntryExits;
using JaldeVia.Test.Pages.Facts.Trips;
using JaldeVia.Test.Resources;

namespace JaldeVia.Test.ViewModels
{
    public class StatisticsPageViewModel : ViewModelBaseForFactsStatistics
    {
        private ObservableCollection<Statistic> _statistics;

        public ObservableCollection<Statistic> Statistics
        {
            get => _statistics;
            private set => SetField(ref _statistics, value);
        }

        protected override string PageTitlePrefix => AppResources.StatisticsFor;

        public StatisticsPageViewModel(FactStatisticProperties properties) : base(properties)
        {
            OnItemSelected += StatisticsPageViewModel_OnItemSelected;
        }

        /// <summary>
        /// Anything that is not a Statistic is ignored, as is a Statistic whose Id matches none of
        /// the four count constants. A matching statistic pushes its page with the result of
        /// Properties.GetCopy() rather than Properties itself.
        /// </summary>
        private async void StatisticsPageViewModel_OnItemSelected(object selectedItem)
        {
            var selectedStatistic = selectedItem as Statistic;
            if (selectedStatistic != null)
            {
                var newProperties = Properties.GetCopy();

                if (selectedStatistic.Id == Constants.STATISTIC_TRIP_COUNT)
                {
                    await Properties.Navigation.PushAsync(new TripsFactListPage(newProperties));
                }
                else if (selectedStatistic.Id == Constants.STATISTIC_ALERTS_COUNT)
                {
                    await Properties.Navigation.PushAsync(new AlertsFactListPage(newProperties));
                }
                else if(selectedStatistic.Id == Constants.STATISTIC_PLACE_ENTRY_EXITS_COUNT)
                {
                    await Properties.Navigation.PushAsync(new PlaceEntryExitsFactListPage(newProperties));
                }
                else if (selectedStatistic.Id == Constants.STATISTIC_EXCEPTIONS_COUNT)
                {
                    await Properties.Navigation.PushAsync(new ExceptionsFactListPage(newProperties));
                }
            }
        }

        private async Task LoadAllStatisticsValues()
        {
            // With none of the four selections set there is nothing to load, so the method returns
            // before the loading indicator starts.
            if (Properties.SelectedVehicleGroup == null &&
                Properties.SelectedVehicle == null &&
                Properties.SelectedPlace == null &&
                Properties.SelectedPlaceGroup == null)
            {
                return;
            }

            StartLoading();

            // The date range is refreshed before any per-statistic copy is made, so every load in
            // this pass starts from the updated range.
            Properties.DateTimeMode.RefreshRange();

            var tasks = new List<Task>();

            ClearError();

            try
            {
                // All loads are started before any is awaited, so they run concurrently.
                // Task.WhenAll waits for every one, and if any fail it rethrows one of their
                // exceptions, which the catch reports as a single error.
                foreach (var statistic in Statistics)
                {
                    var task = LoadStatisticValue(statistic);
                    tasks.Add(task);
                }

                await Task.WhenAll(tasks);
            }
            catch (Exception ex)
            {
                SetError(AppResources.ErrorMessageErrorLoadingVehicleStatistics + ":", ex);
            }
            finally
            {
                EndLoading();
            }
        }

        /// <summary>
        /// Each statistic is resolved with its own properties object carrying it as
        /// CurrentStatistic, instead of setting CurrentStatistic on the shared Properties while
        /// other loads are running.
        /// </summary>
        private async Task LoadStatisticValue(Statistic statistic)
        {
            var myProperties = Properties.GetCopy();
            myProperties.CurrentStatistic = statistic;
            
            await StatisticsRepository.Instance.StatisticsResolver.Resolve(myProperties);
        }

        /// <summary>
        /// Here and in the other three InitFor overrides, the whole collection is replaced through
        /// the Statistics setter rather than edited in place.
        /// </summary>
        protected override void InitForVehicle()
        {
            Statistics = new ObservableCollection<Statistic>(StatisticsRepository.Instance.GetStatisticsForSingleVehicle());
        }

        protected override void InitForVehicleGroup()
        {
            Statistics = new ObservableCollection<Statistic>(StatisticsRepository.Instance.GetStatisticsForVehicleGroup());
        }

        protected override void InitForPlace()
        {
            Statistics = new ObservableCollection<Statistic>(StatisticsRepository.Instance.GetStatisticsForPlace());
        }

        protected override void InitForPlaceGroup()
        {
            Statistics = new ObservableCollection<Statistic>(StatisticsRepository.Instance.GetStatisticsForPlaceGroup());
        }

        public override async Task RefreshData()
        {
            await LoadAllStatisticsValues();
        }
    }
}
