using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using WelteRo.Models;
using JaldeVia.Test.Logic;
using JaldeVia.Test.Logic.DateTimeModes;
using JaldeVia.Test.Models;
using JaldeVia.Test.Pages;
using JaldeVia.Test.Resources;
using Xamarin.Forms;

namespace JaldeVia.Test.ViewModels
{
    /// <summary>
    /// ViewModel base for the facts statistics.
    /// </summary>
    public abstract class ViewModelBaseForFactsStatistics : ViewModelBaseWithListRefresh
    {
        /// <summary>
        /// The title of the page.
        /// </summary>
        private string pageTitle;

        /// <summary>
        /// The properties used for this page.
        /// </summary>
        private FactStatisticProperties properties;

        /// <summary>
        /// The date time modes.
        /// </summary>
        private ObservableCollection<DateTimeMode> dateTimeModes;

        /// <summary>
        /// Indicates whether a custom date range is selected.
        /// </summary>
        private bool isCustomDateRangeSelected;

        /// <summary>
        /// The description of the current custom date range.
        /// </summary>
        private string customDateRangeDescription;

        /// <summary>
        /// The custom date change clicked command.
        /// </summary>
        private Command customDateChangeClickedCommand;

        /// <summary>
        /// Indicates that the date time mode picker is enabled.
        /// </summary>
        protected bool pickerEventEnabled;

        /// <summary>
        /// Gets the title of the page.
        /// </summary>
        public string PageTitle
        {
            get
            {
                return this.pageTitle;
            }

            private set
            {
                this.SetField(ref this.pageTitle, value);
            }
        }

        /// <summary>
        /// Gets or sets the properties.
        /// </summary>
        public FactStatisticProperties Properties
        {
            get
            {
                return this.properties;
            }

            set
            {
                this.SetField(ref this.properties, value);
            }
        }

        /// <summary>
        /// Gets the prefix of the page title.
        /// </summary>
        protected virtual string PageTitlePrefix
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Gets the date time modes.
        /// </summary>
        public ObservableCollection<DateTimeMode> DateTimeModes
        {
            get
            {
                return this.dateTimeModes;
            }

            private set
            {
                this.SetField(ref this.dateTimeModes, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the custom date range is selected.
        /// </summary>
        public bool IsCustomDateRangeSelected
        {
            get
            {
                return this.isCustomDateRangeSelected;
            }

            private set
            {
                this.SetField(ref this.isCustomDateRangeSelected, value);
            }
        }

        /// <summary>
        /// Gets or sets the description of the custom date range.
        /// </summary>
        public string CustomDateRangeDescription
        {
            get
            {
                return this.customDateRangeDescription;
            }

            set
            {
                this.SetField(ref this.customDateRangeDescription, value);
            }
        }

        /// <summary>
        /// Gets the custom date change clicked command.
        /// </summary>
        public Command CustomDateChangeClickedCommand
        {
            get
            {
                return this.customDateChangeClickedCommand;
            }

            private set
            {
                this.SetField(ref this.customDateChangeClickedCommand, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelBaseForFactsStatistics"/> class.
        /// </summary>
        /// <param name="properties">The properties.</param>
        public ViewModelBaseForFactsStatistics(FactStatisticProperties properties)
        {
            // Created first so the command is set before any binding reads it.
            this.CustomDateChangeClickedCommand = new Command(this.OnCustomDateChangeClick);
            this.Properties = properties;
            // InitValues has to run before RefreshData, because the Init overrides fill the
            // collection that the refresh loads.
            this.InitValues();
            this.InitDateTimeModes();
            // Not awaited: the constructor returns while loading continues, and errors are
            // reported through the view model's own error state.
            this.RefreshData();
        }

        /// <summary>
        /// Method to be called when the custom date range is clicked.
        /// </summary>
        async void OnCustomDateChangeClick()
        {
            await this.HandleCustomDate();
        }

        /// <summary>
        /// Initializes the values.
        /// </summary>
        void InitValues()
        {
            // Sets the defaults for the VehicleGroup drop down.
            if (this.properties.SelectedVehicle == null && this.properties.SelectedVehicleGroup == null && this.properties.SelectedPlace == null && this.properties.SelectedPlaceGroup == null)
            {
                // With nothing selected, falls back to the default vehicle group, so the view
                // shows a usable selection instead of an empty one.
                this.SetDefaults();
            }

            // Get the correct selected entity.
            if (this.properties.SelectedPlace != null)
            {
                this.InitForPlace();
            }
            else if (this.properties.SelectedPlaceGroup != null)
            {
                this.InitForPlaceGroup();
            }
            else if (this.properties.SelectedVehicle != null)
            {
                this.InitForVehicle();
            }
            else if (this.properties.SelectedVehicleGroup != null)
            {
                this.InitForVehicleGroup();
            }

            // Both parts are joined with one space, so an empty prefix from the base class still
            // leaves a leading space in the title.
            this.PageTitle = this.PageTitlePrefix + " " + this.Properties.SelectedEntityDescription;
        }

        /// <summary>
        /// Initializes the date time modes.
        /// </summary>
        void InitDateTimeModes()
        {
            // Takes copies from the repository so that changing a mode's range on this page does
            // not affect other pages.
            this.DateTimeModes = new ObservableCollection<DateTimeMode>(DateTimeModeRepository.Instance.GetAllModesCopy());
            DateTimeMode originalMode = this.Properties.DateTimeMode;
            // FirstOrDefault returns null when the stored Id is not among the copies, and the next
            // line then throws.
            var mode = this.DateTimeModes.FirstOrDefault(m => m.Id == originalMode.Id);
            // The range is copied again so the selected mode keeps its own values instead of
            // sharing the caller's range.
            mode.DateTimeRange = originalMode.DateTimeRange.GetCopy();
            mode.RefreshRange();
            this.Properties.DateTimeMode = mode;
            // Set before the handler is attached, so the mode assignment just above does not
            // trigger a reload.
            this.pickerEventEnabled = true;

            // Handlers are only ever added here, never removed, so the properties object keeps
            // this view model alive.
            this.Properties.PropertyChanged += async (sender, args) =>
            {
                if (args.PropertyName == "DateTimeMode")
                {
                    await this.HandlePickerChanged();
                }
            };
        }

        /// <summary>
        /// Handles the picker changed event.
        /// </summary>
        /// <returns>An awaitable Task.</returns>
        public async Task HandlePickerChanged()
        {
            if (this.pickerEventEnabled)
            {
                if (this.Properties.DateTimeMode.IsCustom)
                {
                    this.IsCustomDateRangeSelected = true;
                    // The custom range is reset before the date page opens, so the user starts
                    // from a fresh range rather than the previous one.
                    this.Properties.DateTimeMode.ResetRange();
                    await this.HandleCustomDate();
                }
                else
                {
                    this.IsCustomDateRangeSelected = false;
                    await this.RefreshData();
                }
            }
        }

        /// <summary>
        /// Pushes the CustomDateSelectionPage to the user.
        /// </summary>
        /// <returns>An awaitable Task.</returns>
        private async Task HandleCustomDate()
        {
            // Without navigation the date page is never shown and no reload happens.
            if (this.Properties.Navigation != null)
            {
                CustomDateSelectionPage page = new CustomDateSelectionPage(this.Properties.DateTimeMode.DateTimeRange);
                // The reload runs when the date page closes, whether or not the user changed the
                // dates; the range is first stretched to whole local days.
                page.Disappearing += async (sender, e) =>
                {
                    this.Properties.DateTimeMode.SetStartAndEndOfDayLocalTime();
                    this.CustomDateRangeDescription = this.Properties.DateTimeMode.GetDateRangeString();
                    await this.RefreshData();
                };
                await this.Properties.Navigation.PushAsync(page);
            }
        }

        /// <summary>
        /// Sets the defaults.
        /// </summary>
        public void SetDefaults()
        {
            // Only the vehicle is cleared; any place selections are kept, and they take priority
            // over this group in InitValues.
            this.properties.SelectedVehicle = null;
            this.properties.SelectedVehicleGroup = CommonInfoViewModel.Instance.DefaultVehiclesVehicleGroup;
        }

        /// <summary>
        /// Initializes for vehicle.
        /// </summary>
        protected abstract void InitForVehicle();

        /// <summary>
        /// Initializes for vehicle group.
        /// </summary>
        protected abstract void InitForVehicleGroup();

        /// <summary>
        /// Initializes for place.
        /// </summary>
        protected abstract void InitForPlace();

        /// <summary>
        /// Initializes for place group.
        /// </summary>
        protected abstract void InitForPlaceGroup();
    }
}
