/*
 * Holds process-wide user settings: a lazily created singleton plus static state set by Load. Load
 * applies the language, fact templates, time zone mode and default map extent from the user's
 * settings. GetUtcOffset depends on Load having run first, since only Load sets the stored user.
 */
using JaldeVia.Test.Logic.Facts;
using JaldeVia.Test.ViewModels;
using System;
using System.Collections.Generic;
using WelteRo.Models;
using Newtonsoft.Json;

namespace JaldeVia.Test.Logic
{
	public class UserSettings
	{
		private static User _user;
		private static UserSettings _instance = null;
		private static readonly object Lock = new object();

		public static UserSettings Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (Lock)
					{
						if (_instance == null)
						{
							_instance = new UserSettings();
						}
					}
				}

				return _instance;
			}
		}

		public bool UseBrowserTimeZone { get; set; } = false;

		public static void Load(User user)
		{
			_user = user;

			TranslationManager.SetLanguage(user);

			// Runs after SetLanguage so that the templates are built for the culture just applied.
			FactRepository.Instance.InitTemplatesForCurrentLanguage();

			foreach (var setting in user.Settings)
			{
				if (setting.Key == "useBrowserTimezone")
				{
					// An unparsable value leaves the previous setting in place.
					if (bool.TryParse(setting.Value, out bool value))
					{
						UserSettings.Instance.UseBrowserTimeZone = value;
					}
					continue;
				}

				if (setting.Key == "mapExtent")
				{
					var mapExtent = JsonConvert.DeserializeObject<List<decimal?>>(setting.Value);

					// The extent is applied only with exactly four entries, read as left
					// longitude, bottom latitude, right longitude, top latitude. The map extent is
					// reset either way.
					if (mapExtent != null && mapExtent.Count == 4)
					{
						CommonInfoViewModel.Instance.CurrentUser.DefaultLeftLongitude = mapExtent[0];
						CommonInfoViewModel.Instance.CurrentUser.DefaultBottomLatitude = mapExtent[1];
						CommonInfoViewModel.Instance.CurrentUser.DefaultRightLongitude = mapExtent[2];
						CommonInfoViewModel.Instance.CurrentUser.DefaultTopLatitude = mapExtent[3];
					}
					MainMapMapPageViewModel.Instance.ResetMapExtent();
					continue;
				}
			}
		}

		public short GetUtcOffset(DateTime utcDateTime)
		{
			return _user.GetUtcOffset(utcDateTime);
		}
	}
}
