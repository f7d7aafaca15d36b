/*
 * Lets the user pick a vehicle group, stores the choice on the shared vehicle finder view model
 * and pushes a vehicle finder page carrying the target page id. The handler is hooked to the
 * shared view model only while the page is visible.
 */
using System;
using Common;
using JaldeVia.Test.ViewModels;
using WelteRo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Finders
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VehicleGroupFinderPage : ContentPage
	{
		private readonly VehicleGroupFinderPageViewModel _viewModel;
		private Guid _targetPage;

		public VehicleGroupFinderPage() : this(null)
		{ }

		public VehicleGroupFinderPage(Guid? targetPage = null)
		{
			InitializeComponent();
			NavigationPage.SetBackButtonTitle(this, "");

            // A null target falls back to the facts-page constant.
            _targetPage = (targetPage == null) ? Constants.FINDER_TARGET_FACTS_PAGE : (Guid)targetPage;
			_viewModel = VehicleGroupFinderPageViewModel.Instance;
			BindingContext = _viewModel;
			_viewModel.InitTileListSwitch(this);

        }

		private async void ViewModelOnOnItemSelected(object item)
		{
			if (item is VehicleGroup selection)
			{
				// Set before the push, so the selection is already in place when the next page is
				// created.
				VehicleFinderPageViewModel.Instance.SelectedVehicleGroup = selection;
				await Navigation.PushAsync(new VehicleFinderPage(_targetPage));
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
            _viewModel.OnItemSelected += ViewModelOnOnItemSelected;
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
            // The view model is a shared instance, so detaching here keeps a hidden page from
            // handling selections.
            _viewModel.OnItemSelected -= ViewModelOnOnItemSelected;
		}
	}
}
