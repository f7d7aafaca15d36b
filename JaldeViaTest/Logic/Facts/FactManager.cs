/*
 * Routes a fact selection to the page that displays it, pushing that page onto the given
 * navigation stack. The page is chosen by the fact's Id and, for some facts, by whether a vehicle
 * or place is selected. Most pages receive the same properties object. With a null CurrentFact, or
 * an Id that matches no check, nothing is pushed.
 */
using JaldeVia.Test.Models;
using System.Threading.Tasks;
using Xamarin.Forms;
using JaldeVia.Test.ViewModels;
using JaldeVia.Test.Pages.Facts.Places;
using JaldeVia.Test.Pages.Facts.Notifications;
using JaldeVia.Test.Pages.Facts.PlaceEntryExits;
using JaldeVia.Test.Pages.Facts.Exceptions;
using JaldeVia.Test.Pages.Facts.Alerts;
using JaldeVia.Test.Pages.Facts.Driving;
using JaldeVia.Test.Pages.Facts.Trips;
using Common;

namespace JaldeVia.Test.Logic.Facts
{
    public static class FactManager
    {
		public static async Task NavigateToFactPage(FactStatisticProperties properties, INavigation navigation)
		{
			// The checks below are separate if statements rather than an else chain, so every one
			// is evaluated and each matching branch pushes its own page.
			if (properties.CurrentFact != null)
			{
				if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_TRIPS)
				{
					await navigation.PushAsync(new TripsFactListPage(properties));
				}

				if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_DRIVING || properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_LAST_KNOWN_POSITION)
				{
					if (properties.SelectedVehicle != null)
					{
						await navigation.PushAsync(new DrivingFactMapPage(properties));
					}
					else
					{
						await navigation.PushAsync(new DrivingFactPage(properties));
					}
				}

				if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_ALERTS)
				{
					await navigation.PushAsync(new AlertsFactListPage(properties));
				}

				if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_EXCEPTIONS)
				{
					await navigation.PushAsync(new ExceptionsFactListPage(properties));
				}

				if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_PLACE_ENTRY_EXITS || properties.CurrentFact.Id == Constants.PLACE_FACT_ENTRY_EXITS)
				{
					await navigation.PushAsync(new PlaceEntryExitsFactListPage(properties));
				}

				if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_NOTIFICATIONS_UNREAD_ANYTIME)
				{
					await navigation.PushAsync(new NotificationsFactListPage(properties));
				}

				if (properties.CurrentFact.Id == Constants.PLACE_FACT_PLOT)
				{
					// This is the opposite test to the driving case: no selected place gives the
					// plotted places page, and a selected place gives its map page.
					if (properties.SelectedPlace == null)
					{
						await navigation.PushAsync(new PlottedPlacesFactPage(properties));
					}
					else
					{
						await navigation.PushAsync(new PlottedPlacesFactMapPage(properties));
					}
				}

				if (properties.CurrentFact.Id == Constants.VEHICLE_GROUP_FACT_STATISTICS)
				{
					await navigation.PushAsync(new Pages.StatisticsPage(properties));
				}

				if (properties.CurrentFact.Id == Constants.VEHICLE_FACT_UNIT_CONTROLLER)
				{
					// Only the vehicle Id is passed here, not the properties. With no selected
					// vehicle, this fact pushes nothing.
					if (properties.SelectedVehicle != null)
					{
						await navigation.PushAsync(new Pages.UnitControl.UnitControllerPage(properties.SelectedVehicle.Id));
					}
				}

			}
		}
    }
}
