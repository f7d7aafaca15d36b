/*
 * Takes a parent driving-fact view model as its binding context and swaps in that model's list
 * child view model. While the page is visible, picking a LastKnownPosition in the list focuses the
 * sibling map view model on it and switches the tabbed parent to its first tab.
 */
using WelteRo.Models;
using JaldeVia.Test.Logic;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.Facts.Driving
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DrivingFactListPage : ContentPage
	{
		private DrivingFactListPageViewModel _viewModel;
		private DrivingFactPageViewModel _parentViewModel;


		public DrivingFactListPage()
		{
			InitializeComponent();

			NavigationPage.SetBackButtonTitle(this, "");
		}

		/// <summary>
		/// Makes the swap run only once, so a later parent view model is ignored.
		/// </summary>
		private bool _viewModelSet = false;
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			if (BindingContext is DrivingFactPageViewModel vm && !_viewModelSet)
			{
				_viewModelSet = true;

				_parentViewModel = vm;
				_viewModel = vm.DrivingFactListPageViewModel;
				BindingContext = _viewModel;

				_viewModel.InitTileListSwitch(this);
			}
		}

		private void ViewModelOnOnItemSelected(object item)
		{
			if (item is LastKnownPosition position)
			{
				// If the parent or its map view model is missing, nothing is focused, but the tab
				// still switches.
				_parentViewModel?.DrivingFactMapPageViewModel?.FocusOnPosition(position);

				//Select the first (map) tab
				if (Parent is TabbedPage page && page.Children.Count > 0)
					page.CurrentPage = page.Children[0];
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Subscribing here and unsubscribing in OnDisappearing means selections are handled
			// only while the page is visible.
			if (_viewModel != null)
				_viewModel.OnItemSelected += ViewModelOnOnItemSelected;
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			if (_viewModel != null)
				_viewModel.OnItemSelected -= ViewModelOnOnItemSelected;
		}
	}
}
