/*
 * Builds the fixed list of login environments, live and staging, from Constants, and picks the
 * current one from the environment id stored in settings. The constructor must fill Environments
 * before the lookup, since SetCurrentEnvironment searches that list. A missing, blank or
 * unparsable stored id falls back to the live id. SaveCurrentEnvironment writes the chosen id
 * back, so the next construction restores the same choice.
 */
using JaldeVia.Test.Models;
using Common;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace JaldeVia.Test.Logic
{
    /// <summary>
    /// Manager class for ZenmeFen login environment.
    /// </summary>
    public class LoginEnvironmentManager : ModelBase
    {
        private ObservableCollection<LoginEnvironment> environments;
        public ObservableCollection<LoginEnvironment> Environments
        {
            get
            {
                return environments;
            }

            private set
            {
                SetField(ref environments, value);
            }
        }

        private LoginEnvironment currentEnvironment;
        public LoginEnvironment CurrentEnvironment
        {
            get
            {
                return currentEnvironment;
            }

            set
            {
                SetField(ref currentEnvironment, value);
            }
        }

        public LoginEnvironmentManager()
        {
            InitEnvironments();
            SetCurrentEnvironment();
        }

        /// <summary>
        /// Create login environments.
        /// </summary>
        private void InitEnvironments()
        {
            Environments = new ObservableCollection<LoginEnvironment>();

            Environments.Add(new LoginEnvironment()
            {
                EnvironmentId = Constants.LIVE_ENVIRONMENT_ID,
                ApiAddress = Constants.LIVE_API_ADDRESS,
                LoginAddress = Constants.LIVE_LOGIN_ADDRESS,
                Description = "Live Environment"
            });

            Environments.Add(new LoginEnvironment()
            {
                EnvironmentId = Constants.STAGING_ENVIRONMENT_ID,
                ApiAddress = Constants.STAGING_API_ADDRESS,
                LoginAddress = Constants.STAGING_LOGIN_ADDRESS,
                Description = "Staging Environment"
            });
        }

        /// <summary>
        /// Read application login environment id from settings and use it to set current login environment.
        /// </summary>
        private void SetCurrentEnvironment()
        {
            var environmentId = GetEnvironmentId();
            // Matching is by Guid equality on EnvironmentId, and FirstOrDefault takes the first
            // environment that matches.
            CurrentEnvironment = Environments.FirstOrDefault(e => e.EnvironmentId == environmentId);
        }

        /// <summary>
        /// Get login environment in application settings, return live environment if no unknown/no login environment in settings. 
        /// </summary>
        /// <returns></returns>
        private Guid GetEnvironmentId()
        {
            // Nullable, so that both "nothing stored" and "reading failed" end at the live
            // fallback below.
            Guid? environmentId = null;
            try
            {
                var environmentIdString = SettingsManager.GetStringSetting(Constants.SETTING_LAST_ENVIRONMENT_ID);

                if (!string.IsNullOrWhiteSpace(environmentIdString))
                {
                    // The Guid constructor throws on text that is not a GUID; the catch then logs
                    // it, reports it to App Center and leaves environmentId null.
                    environmentId = new Guid(environmentIdString);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Failed to read last environment id: {ex}");
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

            if (environmentId == null)
            {
                environmentId = Constants.LIVE_ENVIRONMENT_ID;
            }
            return environmentId.Value;
        }

        /// <summary>
        /// Save current login environment id to application settings.
        /// </summary>
        /// <returns></returns>
        public async Task SaveCurrentEnvironment()
        {
            // Stores the id in its string form, which GetEnvironmentId parses back with the Guid
            // constructor; CurrentEnvironment must be set, since its EnvironmentId is read here.
            // SetSetting only changes the in-memory properties, and the awaited SaveSettings
            // persists them.
            SettingsManager.SetSetting(Constants.SETTING_LAST_ENVIRONMENT_ID, CurrentEnvironment.EnvironmentId.ToString());
            await SettingsManager.SaveSettings();
        }
    }
}
