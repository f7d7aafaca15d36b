/*
 * Shows a list of place entry and exit facts built from the given statistic properties, with the
 * page bound to its own view model. While the page is visible it listens for the view model's item
 * selection and opens a map page for a selected geofence entry or exit.
 */
using System;
using System.CodeDom.Compiler;
using Common;
using DLToolkit.Forms.Controls;
using WelteRo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JaldeVia.Test.Behaviors;
using JaldeVia.Test.Logic;
using JaldeVia.Test.Models;
using JaldeVia.Test.ViewModels;
using JaldeVia.Test.Views.Common;
using TranslateExtension = JaldeVia.Test.Logic.TranslateExtension;

namespace JaldeVia.Test.Pages.Facts.PlaceEntryExits
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PlaceEntryExitsFactListPage : ContentPage
	{
		private readonly PlaceEntryExitsFactListPageViewModel _viewModel;
		
		public PlaceEntryExitsFactListPage (FactStatisticProperties properties)
		{
			InitializeComponent ();
			
			// Pages pushed on top show a back button with no title text.
			NavigationPage.SetBackButtonTitle(this, string.Empty);
			
			_viewModel = new PlaceEntryExitsFactListPageViewModel(properties);
			
			BindingContext = _viewModel;
			
			_viewModel.InitTileListSwitch(this);
		}

		/// <summary>
		/// Items that are not a GeofenceEntryExit are ignored, so no page is pushed for them.
		/// </summary>
		private async void ViewModelOnOnItemSelected(object item)
		{
			if (item is GeofenceEntryExit placeEntryExit)
			{
				await Navigation.PushAsync(new PlaceEntryExitsFactMapPage(placeEntryExit));
			}
		}
		
		protected override void OnAppearing()
		{
			base.OnAppearing();
			
			// Subscribing here and unsubscribing in OnDisappearing keeps selection handling
			// limited to when this page is visible, and stops repeated appearances from adding
			// duplicate handlers.
			_viewModel.OnItemSelected += ViewModelOnOnItemSelected;
		}
		
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			
			_viewModel.OnItemSelected -= ViewModelOnOnItemSelected;
		}
	}
}
