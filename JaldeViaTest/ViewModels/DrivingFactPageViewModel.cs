/*
 * Builds the map and list child view models for one fact from the same properties. The map view
 * model's VehiclePositions collection is handed to the list view model, so both work on the same
 * collection object, and changes made by RefreshData and tracking show up in the list.
 */
using JaldeVia.Test.Models;

namespace JaldeVia.Test.ViewModels
{
    public class DrivingFactPageViewModel : ViewModelBase
    {
        #region private properties
        FactStatisticProperties _properties;

        string _pageTitle;

		#endregion

		#region public properties

		public FactStatisticProperties Properties
		{
			get => _properties;
			set => SetField(ref _properties, value);
		}

		public string PageTitle
		{
			get => _pageTitle;
			private set => SetField(ref _pageTitle, value);
		}

        public DrivingFactListPageViewModel DrivingFactListPageViewModel
        {
            get;
        }

        public DrivingFactMapPageViewModel DrivingFactMapPageViewModel
        {
            get;
        }

        #endregion

        public DrivingFactPageViewModel(FactStatisticProperties properties)
        {
            Properties = properties;

            // The map view model must be created first, because the list view model is given its
            // collection.
            DrivingFactMapPageViewModel = new DrivingFactMapPageViewModel(properties);
            DrivingFactListPageViewModel = new DrivingFactListPageViewModel(properties, DrivingFactMapPageViewModel.VehiclePositions);

            // Without a current fact, both titles stay unset.
            if (properties.CurrentFact != null)
            {
                PageTitle = properties.CurrentFact.Description;

                DrivingFactMapPageViewModel.PageTitle = PageTitle;
            }
        }
    }
}
