using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using JaldeVia.Test.Interfaces;
using JaldeVia.Test.Logic.Facts;
using JaldeVia.Test.Models;
using JaldeVia.Test.Resources;

namespace JaldeVia.Test.ViewModels
{
    /// <summary>
    /// The viewmodel class for the VehicleGroupFactsPage.
    /// </summary>
    public class VehicleGroupFactsPageViewModel : ViewModelBaseForFactsStatistics
    {
        /// <summary>
        /// The facts to be shown on the page.
        /// </summary>
        private ObservableCollection<VehicleFact> facts;

        /// <summary>
        /// The facts to be shown on the page.
        /// </summary>
        public ObservableCollection<VehicleFact> Facts
        {
            get
            {
                return this.facts;
            }

            private set
            {
                this.SetField(ref this.facts, value);
            }
        }

        /// <summary>
        /// Gets the title of the page.
        /// </summary>
        protected override string PageTitlePrefix
        {
            get
            {
                return AppResources.FactsFor;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VehicleGroupFactsPageViewModel"/> class.
        /// </summary>
        /// <param name="properties">The for the facts statistics.</param>
        public VehicleGroupFactsPageViewModel(FactStatisticProperties properties)
            : base(properties)
        {
        }

        /// <summary>
        /// Initializes for vehicle.
        /// </summary>
        protected override void InitForVehicle()
        {
            // Only the vehicle case passes the selection to the repository; the other cases call
            // it with no argument.
            this.Facts = new ObservableCollection<VehicleFact>(FactRepository.Instance.GetFactsForSingleVehicle(this.Properties.SelectedVehicle));
        }

        /// <summary>
        /// Initializes for vehicle group.
        /// </summary>
        protected override void InitForVehicleGroup()
        {
            this.Facts = new ObservableCollection<VehicleFact>(FactRepository.Instance.GetFactsForVehicleGroup());
        }

        /// <summary>
        /// Initializes for place.
        /// </summary>
        protected override void InitForPlace()
        {
            this.Facts = new ObservableCollection<VehicleFact>(FactRepository.Instance.GetFactsForPlace());
        }

        /// <summary>
        /// Initializes for place group.
        /// </summary>
        protected override void InitForPlaceGroup()
        {
            this.Facts = new ObservableCollection<VehicleFact>(FactRepository.Instance.GetFactsForPlaceGroup());
        }

        /// <summary>
        /// Refreshes the data. Implements the abstract method from interface.
        /// </summary>
        public override async Task RefreshData()
        {
            // Called from the base constructor before this subclass's constructor body runs, so it
            // may only use state set up by the base constructor.
            await this.LoadAllFactValues();
        }

        /// <summary>
        /// Loads all fact values.
        /// </summary>
        private async Task LoadAllFactValues()
        {
            // Nothing is loaded until one of the four entities is selected; with none selected the
            // loading indicator is never started and existing errors are left in place.
            if (this.Properties.SelectedVehicleGroup == null && this.Properties.SelectedVehicle == null && this.Properties.SelectedPlace == null && this.Properties.SelectedPlaceGroup == null)
            {
                return;
            }

            this.StartLoading();

            // Relative ranges are recomputed here so that every fact in this run resolves against
            // the same start and end.
            this.Properties.DateTimeMode.RefreshRange();

            List<Task> loadTasks = new List<Task>();

            this.ClearError();

            try
            {
                // All facts are started before any is awaited, so they resolve concurrently; an
                // empty Facts collection just completes at once.
                foreach (VehicleFact fact in this.Facts)
                {
                    // Each fact catches its own failure, so one failing fact does not stop the
                    // others and is reported under that fact's description.
                    Task loadTask = this.LoadFactValue(fact);
                    loadTasks.Add(loadTask);
                }

                // Wait for all facts to be loaded.
                await Task.WhenAll(loadTasks);
            }
            catch (Exception ex)
            {
                // Reached only for failures outside the per-fact handler, such as Facts being
                // null.
                this.SetError(AppResources.ErrorMessageErrorLoadingVehicleFacts + ":", ex);
            }
            finally
            {
                // Runs on every path after StartLoading, so the loading state cannot be left set
                // by a failure.
                this.EndLoading();
            }
        }

        /// <summary>
        /// Loads the specified fact value.
        /// </summary>
        /// <param name="fact">The fact to be loaded.</param>
        /// <returns>An awaitable task.</returns>
        private async Task LoadFactValue(VehicleFact fact)
        {
            try
            {
                // Each fact gets its own copy of the properties, because setting CurrentFact on
                // the shared instance would race between the concurrent resolves.
                FactStatisticProperties factProperties = this.Properties.GetCopy();
                factProperties.CurrentFact = fact;
                await FactRepository.Instance.FactResolver.Resolve(factProperties);
            }
            catch (Exception ex)
            {
                this.SetError(AppResources.ErrorMessageErrorResolvingFact + " " + fact.Description + ":", ex);
            }
        }
    }
}
