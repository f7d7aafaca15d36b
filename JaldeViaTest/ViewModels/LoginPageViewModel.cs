/*
 * Drives sign-in and sign-out through one shared view model. Both login paths point the WelteRo
 * client at the current environment's addresses. They sign in either with a saved token response
 * or with a user name and password, then run the same post-login steps: clear the fields, save the
 * environment, load common info, set up date modes and start a background loop. That loop copies
 * the client's current token response into settings whenever it changes, so a later
 * LoginWithSavedToken call can reuse it. Logout stops the loop, wipes the saved token, clears
 * shared state and signs the client out.
 */
using System;
using System.Threading.Tasks;
using WelteRo;
using WelteRo.ApiAccess;
using WelteRo.Models;
using WelteRo.ApiAccess.Auth;
using Xamarin.Essentials;
using Common;
using System.Runtime.CompilerServices;
using JaldeVia.Test.Logic;
using JaldeVia.Test.Logic.DateTimeModes;

namespace JaldeVia.Test.ViewModels
{
    public class LoginPageViewModel : ViewModelBase
    {
        //PROPERTIES
        private string userName;
        /// <summary>
        /// Bound input; the setter raises a change only when the value differs, and ClearFields
        /// empties it after a successful login.
        /// </summary>
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                if (userName != value)
                {
                    userName = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string password;
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                if (password != value)
                {
                    password = value;
                    RaisePropertyChanged();
                }
            }
        }


        private static LoginPageViewModel instance;
        public static LoginPageViewModel Instance
        {
            get
            {
                if (instance is null)
                {
                    instance = new LoginPageViewModel();
                }

                return instance;
            }
        }

        //METHODS
        private LoginPageViewModel()
        {
            // The login manager's error texts are set from localized resources once, when the
            // single instance is built.
            LoginManager.ErrorCurrentTokenUnavailableString = Resources.AppResources.ErrorCurrentTokenUnavailable;
            LoginManager.ErrorGettingTokenString = Resources.AppResources.ErrorGettingToken;

            environmentManager = new LoginEnvironmentManager();
        }

        //TOKEN
        private bool stop;
        /// <summary>
        /// Held so Logout can wait for the token loop to finish after setting stop.
        /// </summary>
        private Task saveLatestTokenResponseLoopTask;
        /// <summary>
        /// Returns true only when a non-blank saved token response exists and both the token login
        /// and the post-login steps finish. Any exception is written to the console, and the result
        /// is false.
        /// </summary>
        public async Task<bool> LoginWithSavedToken()
        {
            WelteRoClient.Instance.ApiAddress = environmentManager.CurrentEnvironment.ApiAddress;
            WelteRoClient.Instance.LoginAddress = environmentManager.CurrentEnvironment.LoginAddress;


            string tokenResponseJson = SettingsManager.GetStringSetting(Constants.SETTING_TOKEN_RESPONSE_JSON);
            if (!string.IsNullOrWhiteSpace(tokenResponseJson))
            {
                try
                {
                    IsLoading = true;
                    await WelteRoClient.Instance.Login(tokenResponseJson);

                    await RunPostLoginActions(false);

                    return true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error loggin in with saved token: {ex}");
                }
                finally
                {
                    IsLoading = false;
                }
            }

            return false;
        }

        // LOGIN
        public async Task Login(string username = null, string password = null)
        {
            // The bound fields stand in only when both arguments are null; a call that passes just
            // one of them is checked as given.
            if (username == null && password == null)
            {
                username = UserName;
                password = Password;
            }

            WelteRoClient.Instance.ApiAddress = environmentManager.CurrentEnvironment.ApiAddress;
            WelteRoClient.Instance.LoginAddress = environmentManager.CurrentEnvironment.LoginAddress;


            // Earlier errors are cleared before the blank check so that an old message does not
            // linger.
            ClearError();

            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
            {
                SetError(Resources.AppResources.EnterUserNameAndPassword);
                return;
            }

            // On failure the flag is reset in the catch. On success it stays set until Logout
            // clears it.
            IsLoading = true;
            try
            {
                await WelteRoClient.Instance.Login(username, password);
                await RunPostLoginActions(true);
            }
            catch (Exception)
            {
                SetError(Resources.AppResources.ErrorGettingToken);
                IsLoading = false;
            }
        }

        private LoginEnvironmentManager environmentManager;
        public LoginEnvironmentManager EnvironmentManager
        {
            get
            {
                return environmentManager;
            }

            set
            {
                if (environmentManager != value)
                {
                    environmentManager = value;
                    RaisePropertyChanged();
                }
            }
        }


        private bool _isEnvironmentPickerVisible;
        public bool IsEnvironmentPickerVisible
        {
            get
            {
                return _isEnvironmentPickerVisible;
            }

            set
            {
                if (_isEnvironmentPickerVisible != value)
                {
                    _isEnvironmentPickerVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// loginWithoutToken is true from the credential path and false from the saved-token path,
        /// and it is passed on to CommonInfoViewModel.GetValues.
        /// </summary>
        private async Task RunPostLoginActions(bool loginWithoutToken)
        {
            ClearFields();

            await environmentManager.SaveCurrentEnvironment();

            await CommonInfoViewModel.Instance.GetValues(loginWithoutToken);
            DateTimeModeRepository.Instance.InitModes();
            // The loop is started but not awaited, so the login call returns while the loop keeps
            // running.
            saveLatestTokenResponseLoopTask = SaveLatestTokenResponseLoop();
        }

        private void ClearFields()
        {
            UserName = "";
            Password = "";
        }

        private void RaisePropertyChanged([CallerMemberName] string propertyName = null) => OnPropertyChanged(propertyName);

        /// <summary>
        /// Polls the client about once a second. When the client's token response JSON differs from
        /// the stored setting, it writes and saves the new value. Errors are logged, sent to App
        /// Center crash tracking and retried after the same one-second wait. The loop ends only
        /// when stop is true, and it checks that at the top of each pass.
        /// </summary>
        private async Task SaveLatestTokenResponseLoop()
        {
            while (!stop)
            {
                try
                {
                    var latestTokenResponseJson = await WelteRoClient.Instance.GetCurrentTokenResponseJson();

                    if (SettingsManager.GetStringSetting(Constants.SETTING_TOKEN_RESPONSE_JSON) != latestTokenResponseJson)
                    {
                        Console.WriteLine("SaveLatestTokenResponseLoop() setting token response");
                        SettingsManager.SetSetting(Constants.SETTING_TOKEN_RESPONSE_JSON, latestTokenResponseJson);
                        await SettingsManager.SaveSettings();
                    }
                    await Task.Delay(1000);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error getting current token response json: {ex}");
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                    await Task.Delay(1000);
                }
            }
        }

        public async Task Logout()
        {
            stop = true;

            // Waiting here, which can take up to about a second, keeps the loop from writing the
            // token back after it is cleared below.
            await saveLatestTokenResponseLoopTask;

            SettingsManager.SetSetting(Constants.SETTING_TOKEN_RESPONSE_JSON, string.Empty);
            await SettingsManager.SaveSettings();

            await MainMapMapPageViewModel.Instance.ClearAll();

            // reset properties for next login
            await CommonInfoViewModel.Instance.ClearExistingValues(false);
            IsLoading = false;
            // Reset so that the loop started by the next login runs.
            stop = false;

            // The client is signed out last, after all local state has been cleared.
            await WelteRoClient.Instance.Logout();
        }
    }
}
