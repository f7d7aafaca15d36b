/*
 * Holds the app-wide language state and applies it. It picks a culture from the configured default
 * or from the user, sets it on the resource and multilingual layers, then copies the units, text
 * direction and localized labels into the shared Translations object.
 */
using System.Globalization;
using Xamarin.Forms;
using JaldeVia.Test.Resources;
using Plugin.Multilingual;
using WelteRo.Models;
using MapControl;
using JaldeVia.Test.Logic.Facts;
using Common;

namespace JaldeVia.Test.Logic
{
	public static class TranslationManager
	{
		public static string SpeedAbbreviation { get; set; } = "km/h";

		public static string DistanceAbbreviation { get; set; } = "km";

		public static FlowDirection FlowDirection { get; set; } = FlowDirection.LeftToRight;

		/// <summary>
		/// Evaluated once at type initialization from the default FlowDirection, so it starts
		/// false.
		/// </summary>
		public static bool RightToLeft { get; set; } = FlowDirection == FlowDirection.RightToLeft;

		public static void SetLanguage(User user)
		{
			// When UsePhoneLocale is set, the user's language, units and direction are not
			// applied, and a null default language falls back to en-US.
			if (Constants.UsePhoneLocale)
			{
				SetDeviceLanguage();
				return;
			}

			SetUserLanguage(user);
		}

		public static void SetDeviceLanguage()
		{
			var culture = new CultureInfo(Common.Customization.CustomizationSettings.DefaultLanguage ?? "en-US");
			SetCulture(culture);
		}

		public static void SetUserLanguage(User user)
		{
			var culture = new CultureInfo(user.Language_Code);

			DistanceAbbreviation = user.UnitOfMeasureDistance.Abbreviation;
			SpeedAbbreviation = user.UnitOfMeasureDistance.SpeedAbbreviation;
			FlowDirection = user.Language.RightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
			RightToLeft = FlowDirection == FlowDirection.RightToLeft;

			// Called last so that InitTranslations copies the units and direction set just above.
			SetCulture(culture);

		}

		private static void SetCulture(CultureInfo culture)
		{
			JaldeVia.Test.Resources.AppResources.Culture = culture;
			CrossMultilingual.Current.CurrentCultureInfo = culture;

			// Follows the culture assignment so the AppResources values read in InitTranslations
			// come in the new culture.
			InitTranslations();

		}

		private static void InitTranslations()
		{
			Translations.RightToLeft = RightToLeft;
			Translations.DistanceAbbreviation = DistanceAbbreviation;
			Translations.SpeedAbbreviation = SpeedAbbreviation;
			Translations.Description = AppResources.Description;
			Translations.Vehicle = AppResources.Vehicle;
			Translations.LastEvent = AppResources.LastEvent;
			Translations.Event = AppResources.Event;
			Translations.Registration = AppResources.Registration;
			Translations.Time = AppResources.Time;
			Translations.Speed = AppResources.Speed;
			Translations.Location = AppResources.Location;
		}
	}
}
