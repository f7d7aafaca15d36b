/*
 * Holds the app's theme values as bindable properties and fills them from a custom theme
 * definition, from bundled defaults, or from both. A theme comes either from JSON cached in
 * settings (InitThemeFromSettings, which the constructor starts in the background) or from the
 * WelteRo client (InitThemeFromDatabase). Both paths go through InitThemeComponents, which resets
 * the _isCustom flags and sets each flag only when the theme actually supplied that part.
 * LoadDefaults runs afterwards and fills every part whose flag is still false, so the order
 * components-then-defaults matters. A fetched theme is persisted as raw JSON together with the
 * user group logo bytes, so the next start can rebuild it.
 */
using Common;
using Common.Customization;
using WelteRo.ApiAccess;
using WelteRo.Models;
using JaldeVia.Test.Utils;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace JaldeVia.Test.Logic
{
    public class ThemeManager : ViewModelBase
    {
        /// <summary>
        /// These constructor switches work as follows: the first lets theme colours and the
        /// background image replace the defaults, and the second lets a user group logo or a theme
        /// logo replace the main logo.
        /// </summary>
        private readonly bool _overrideDefaultsWithCustomTheme;
        private readonly bool _overrideDefaultMainLogo;

        /// <summary>
        /// Holds the logo bytes last applied through InitMainLogoWithUserGroupLogo. They are
        /// written to settings with the theme and nulled by ClearUserGroupLogo.
        /// </summary>
        private byte[] _userGroupLogo;
        /// <summary>
        /// These flags name the parts the current theme supplied. LoadDefaults leaves those parts
        /// alone, and ResetDefaults clears all of these flags.
        /// </summary>
        private bool _isCustomPrimaryColor;
        private bool _isCustomAppBackgroundColor;
        private bool _isCustomBarBackgroundColor;
        private bool _isCustomBackgroundImage;
        private bool _isCustomMainLogo;
        /// <summary>
        /// Gates LoginBackgroundLogoImage. ResetDefaults sets it to true, and LoadDefaults always
        /// overwrites it from CustomizationSettings.
        /// </summary>
        private bool _showLoginBackgroundImage;

        private Color _menuBackgroundColor;
        public Color MenuBackgroundColor
        {
            get
            {
                return _menuBackgroundColor;
            }
            set
            {
                SetField(ref _menuBackgroundColor, value);
            }
        }

        private Color _barBackgroundColor;
        public Color BarBackgroundColor
        {
            get
            {
                return _barBackgroundColor;
            }
            set
            {
                SetField(ref _barBackgroundColor, value);
            }
        }

        private Color _appBackgroundColor;
        public Color AppBackgroundColor
        {
            get
            {
                return _appBackgroundColor;
            }
            set
            {
                SetField(ref _appBackgroundColor, value);
            }
        }

        private ImageSource _appBackgroundImage;
        public ImageSource AppBackgroundImage
        {
            get
            {
                return _appBackgroundImage;
            }
            set
            {
                SetField(ref _appBackgroundImage, value);
                // LoginBackgroundLogoImage returns this same backing field, so bindings to it must
                // be notified too.
                OnPropertyChanged(nameof(LoginBackgroundLogoImage));
            }
        }

        private ImageSource _mainLogoImage;
        public ImageSource MainLogoImage
        {
            get
            {
                return _mainLogoImage;
            }
            set
            {
                SetField(ref _mainLogoImage, value);
            }
        }

        private ImageSource _loginMainLogoImage;
        public ImageSource LoginMainLogoImage
        {
            get
            {
                return _loginMainLogoImage;
            }

            set
            {
                SetField(ref _loginMainLogoImage, value);
            }
        }

        private ImageSource _secondaryLogoImage;
        public ImageSource SecondaryLogoImage
        {
            get
            {
                return _secondaryLogoImage;
            }
            set
            {
                SetField(ref _secondaryLogoImage, value);
            }
        }

        private double _backgroundImageOpacity;
        public double BackgroundImageOpacity
        {
            get
            {
                return _backgroundImageOpacity;
            }
            set
            {
                SetField(ref _backgroundImageOpacity, value);
            }
        }

        /// <summary>
        /// Returns the app background image for the login screen only when
        /// _showLoginBackgroundImage is set, and null otherwise. That flag has no notifying setter,
        /// so code that changes it raises this property's change by hand, as LoadDefaults does.
        /// </summary>
        public ImageSource LoginBackgroundLogoImage
        {
            get
            {
                if (!_showLoginBackgroundImage)
                {
                    return null;
                }
                else
                {
                    return _appBackgroundImage;
                }
            }
            set
            {
                SetField(ref _appBackgroundImage, value);
            }
        }

        private bool isMenuBottomLogoVisible;
        public bool IsMenuBottomLogoVisible
        {
            get
            {
                return isMenuBottomLogoVisible;
            }
            set
            {
                SetField(ref isMenuBottomLogoVisible, value);
            }
        }


        /// <summary>
        /// Starts loading the theme from settings without awaiting it, so the properties may still
        /// hold unset values briefly after construction; InitThemeFromSettings handles its own
        /// exceptions.
        /// </summary>
        public ThemeManager(bool overrideDefaultsWithCustomTheme, bool overrideDefaultMainLogo) : base(true)
        {
            _overrideDefaultsWithCustomTheme = overrideDefaultsWithCustomTheme;
            _overrideDefaultMainLogo = overrideDefaultMainLogo;

            _ = Task.Run(async () =>
            {
                await InitThemeFromSettings();
            });
        }

        /// <summary>
        /// An empty or missing cached JSON skips straight to LoadDefaults, which gives the plain
        /// default theme. Any failure while parsing or applying is logged and reported to App
        /// Center, and is answered by clearing every custom flag so that LoadDefaults restores all
        /// parts.
        /// </summary>
        public async Task InitThemeFromSettings()
        {
            try
            {
                var themeJson = SettingsManager.GetStringSetting(Constants.SETTING_THEME_JSON);
                if (!string.IsNullOrEmpty(themeJson))
                {
                    await LoadFromSettings(themeJson);
                }

                LoadDefaults();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Failed to read theme from settings: {ex}");
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                ResetDefaults();
                LoadDefaults();
            }
        }

        /// <summary>
        /// With forceThemeReload, the stored user group logo is cleared first, so
        /// InitThemeComponents finds no logo bytes: the empty string reads back as null through
        /// GetByteArraySetting's byte[] cast. An empty themeId wipes the cached theme and falls
        /// back to defaults. A non-empty themeId without forceThemeReload changes nothing and keeps
        /// the theme already loaded from settings. Errors are logged to the console, and the
        /// defaults are restored.
        /// </summary>
        public async Task InitThemeFromDatabase(string themeId, bool forceThemeReload)
        {
            try
            {
                if (forceThemeReload)
                {
                    await ClearUserGroupLogo();
                }
                if (string.IsNullOrEmpty(themeId))
                {
                    await ClearSettings();
                    return;
                }

                if (forceThemeReload)
                {
                    await LoadFromDatabase(themeId);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Failed to read theme from db: {ex}");
                ResetDefaults();
                LoadDefaults();
            }
        }

        /// <summary>
        /// Marks every part as not customized so the next LoadDefaults fills all of them; the
        /// property values themselves are not touched.
        /// </summary>
        private void ResetDefaults()
        {
            _isCustomPrimaryColor = false;
            _isCustomAppBackgroundColor = false;
            _isCustomBarBackgroundColor = false;
            _isCustomBackgroundImage = false;
            _isCustomMainLogo = false;
            _showLoginBackgroundImage = true;
        }

        /// <summary>
        /// Fills only the parts no theme supplied, using CustomizationSettings values and falling
        /// back to hard-coded ones where those are null.
        /// </summary>
        private void LoadDefaults()
        {
            if (!_isCustomPrimaryColor)
            {
                var primaryColor = Color.FromHex(CustomizationSettings.DefaultPrimaryColor ?? "#8cc63f");
                // The resource change is posted to the main thread because this method can run on
                // the thread pool through the constructor's Task.Run.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Application.Current.Resources["PrimaryColor"] = primaryColor;
                });
            }

            if (!_isCustomBarBackgroundColor)
            {
                // Bar and menu colours are restored together, matching InitBarBackgroundColor,
                // which sets both from one value.
                BarBackgroundColor = Color.FromHex(CustomizationSettings.DefaultBarBackgroundColor ?? "#0d385a");
                MenuBackgroundColor = Color.FromHex(CustomizationSettings.DefaultMenuBackgroundColor ?? "#fc494849");
            }

            if (!_isCustomMainLogo)
            {
                MainLogoImage = ImageSource.FromFile("logo.png");
            }

            // The login logo is always the bundled file, whatever the main logo is.
            LoginMainLogoImage = ImageSource.FromFile("logo.png");

            // When the theme set no background colour, an empty DefaultAppBackgroundColor selects
            // the bundled background image, while a set one is applied as the colour instead; in
            // both cases a theme-supplied image is kept.
            if (!_isCustomAppBackgroundColor)
            {
                if (string.IsNullOrEmpty(CustomizationSettings.DefaultAppBackgroundColor))
                {
                    if (!_isCustomBackgroundImage)
                    {
                        AppBackgroundImage = ImageSource.FromFile("backgroundall.png");
                    }
                }
                else
                {
                    AppBackgroundColor = Color.FromHex(CustomizationSettings.DefaultAppBackgroundColor);
                    // The default colour replaces the image of an earlier theme.
                    if (!_isCustomBackgroundImage)
                    {
                        AppBackgroundImage = null;
                    }
                }
            }

            // The flag has no notifying setter, so the change of the derived
            // LoginBackgroundLogoImage is raised by hand right after.
            _showLoginBackgroundImage = CustomizationSettings.ShowLoginBackgroundLogo;
            OnPropertyChanged(nameof(LoginBackgroundLogoImage));
            BackgroundImageOpacity = CustomizationSettings.DefaultBackgroundImageOpacity;

            IsMenuBottomLogoVisible = CustomizationSettings.IsMenuBottomLogoVisible;
        }

        /// <summary>
        /// Fetches the theme, applies it, fills in defaults and only then persists the raw JSON
        /// returned alongside the object, so InitThemeFromSettings can later deserialize exactly
        /// what was fetched. A failure before the save leaves the previously cached theme in
        /// settings.
        /// </summary>
        private async Task LoadFromDatabase(string themeId)
        {
            // $select limits the result to the theme definition, and $expand includes the assets
            // that the logo and background lookups search. {0} receives themeId as passed.
            const string themeRequest = @"CustomThemes({0})?$select=themeDefinition&$expand=assets";
            var requestString = string.Format(themeRequest, themeId);
            var customTheme = await WelteRoClient.Instance.GetSingleWithJson<CustomTheme>(requestString);
            await InitThemeComponents(customTheme.Item1);
            LoadDefaults();
            await SaveSettings(customTheme);
        }

        /// <summary>
        /// Stores the theme JSON and the current user group logo bytes, which may be null, and
        /// persists both with one save.
        /// </summary>
        private async Task SaveSettings((CustomTheme CustomTheme, string Json) customTheme)
        {
            SettingsManager.SetSetting(Constants.SETTING_THEME_JSON, customTheme.Json);
            SettingsManager.SetSetting(Constants.SETTING_USERGROUP_LOGO, _userGroupLogo);
            await SettingsManager.SaveSettings();
        }

        private async Task SaveUserGroupLogoSetting()
        {
            SettingsManager.SetSetting(Constants.SETTING_USERGROUP_LOGO, _userGroupLogo);
            await SettingsManager.SaveSettings();
        }

        /// <summary>
        /// Writes an empty string rather than null; on the next read, GetByteArraySetting's byte[]
        /// cast turns it into null, so InitThemeComponents skips the logo. The field is nulled only
        /// after the save completes.
        /// </summary>
        public async Task ClearUserGroupLogo()
        {
            SettingsManager.SetSetting(Constants.SETTING_USERGROUP_LOGO, "");
            await SettingsManager.SaveSettings();
            _userGroupLogo = null;
        }

        /// <summary>
        /// An empty theme JSON makes InitThemeFromSettings skip loading next time. The flags are
        /// then reset so that LoadDefaults replaces every themed part now.
        /// </summary>
        public async Task ClearSettings()
        {
            SettingsManager.SetSetting(Constants.SETTING_THEME_JSON, "");
            await SettingsManager.SaveSettings();
            await ClearUserGroupLogo();
            ResetDefaults();
            LoadDefaults();
        }


        /// <summary>
        /// Rebuilds a CustomTheme from the JSON cached by SaveSettings and applies it; the callers
        /// run LoadDefaults afterwards.
        /// </summary>
        private async Task LoadFromSettings(string themeJson)
        {
            var customTheme = Newtonsoft.Json.JsonConvert.DeserializeObject<CustomTheme>(themeJson);
            await InitThemeComponents(customTheme);
        }

        /// <summary>
        /// Starts from a clean set of flags so nothing from a previous theme counts as custom. A
        /// stored user group logo wins over the theme's own logo, because InitMainLogoImage runs
        /// only while _isCustomMainLogo is still false. InitMainLogoWithUserGroupLogo also writes
        /// those same bytes back to settings.
        /// </summary>
        private async Task InitThemeComponents(CustomTheme customTheme)
        {
            ResetDefaults();

            var userGroupLogo = SettingsManager.GetByteArraySetting(Constants.SETTING_USERGROUP_LOGO);
            if (userGroupLogo != null && _overrideDefaultMainLogo)
            {
                _isCustomMainLogo = await InitMainLogoWithUserGroupLogo(userGroupLogo);
            }

            // An empty definition, or one for which CustomThemeJson.FromJson returns null, leaves
            // only the user group logo applied.
            if (!string.IsNullOrEmpty(customTheme.ThemeDefinition))
            {
                var customThemeJson = CustomThemeJson.FromJson(customTheme.ThemeDefinition);
                if (customThemeJson != null)
                {
                    if (_overrideDefaultsWithCustomTheme)
                    {
                        _isCustomPrimaryColor = InitPrimaryColor(customThemeJson);
                        _isCustomAppBackgroundColor = InitAppBackgroundColor(customThemeJson);
                        _isCustomBarBackgroundColor = InitBarBackgroundColor(customThemeJson);
                        // A theme background colour rules out the background image, since
                        // InitAppBackgroundColor has already nulled AppBackgroundImage.
                        if (!_isCustomAppBackgroundColor)
                        {
                            _isCustomBackgroundImage = InitBackgroundImage(customThemeJson, customTheme);
                        }
                    }

                    if (!_isCustomMainLogo && _overrideDefaultMainLogo)
                    {
                        _isCustomMainLogo = InitMainLogoImage(customThemeJson, customTheme);
                    }
                }
            }
        }

        /// <summary>
        /// Needs both AppBackground and SecondaryColor. Each channel is secondary × 0.125 plus app
        /// background × 0.5, so no channel exceeds 0.625; for example, a secondary R of 1.0 and an
        /// app R of 0.4 give 0.125 + 0.2 = 0.325. No alpha is passed, so the colour is opaque.
        /// </summary>
        private bool InitBarBackgroundColor(CustomThemeJson customThemeJson)
        {
            if (!string.IsNullOrEmpty(customThemeJson.AppBackground) && !string.IsNullOrEmpty(customThemeJson.SecondaryColor))
            {
                Color appBackgroundColor = Color.FromHex(customThemeJson.AppBackground);
                Color secondaryColor = Color.FromHex(customThemeJson.SecondaryColor);

                var barBackgroundColor = new Color(
                      secondaryColor.R * 0.25 * 0.5 + appBackgroundColor.R * 0.5,
                      secondaryColor.G * 0.25 * 0.5 + appBackgroundColor.G * 0.5,
                      secondaryColor.B * 0.25 * 0.5 + appBackgroundColor.B * 0.5);

                BarBackgroundColor = barBackgroundColor;
                MenuBackgroundColor = barBackgroundColor;

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Lightens the theme background by multiplying saturation by 0.8 and luminosity by 1.6,
        /// capped at 1, while keeping hue and alpha. For example, a luminosity of 0.5 becomes 0.8,
        /// and 0.7 would give 1.12, which is capped to 1. Clearing AppBackgroundImage lets the
        /// colour replace any earlier image.
        /// </summary>
        private bool InitAppBackgroundColor(CustomThemeJson customThemeJson)
        {
            if (!string.IsNullOrEmpty(customThemeJson.AppBackground))
            {
                Color appBackgroundColor = Color.FromHex(customThemeJson.AppBackground);
                var rgbValues = Helpers.HslToRgb(appBackgroundColor.Hue, (appBackgroundColor.Saturation * 0.8), Math.Min(1, (appBackgroundColor.Luminosity * 1.6)));
                AppBackgroundColor = new Color(rgbValues.Item1, rgbValues.Item2, rgbValues.Item3, appBackgroundColor.A);
                AppBackgroundImage = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses no instance state: it writes the shared PrimaryColor resource on the main thread
        /// and reports whether the theme carried a colour.
        /// </summary>
        private static bool InitPrimaryColor(CustomThemeJson customThemeJson)
        {
            if (!string.IsNullOrEmpty(customThemeJson.PrimaryColor))
            {
                var primaryColor = Color.FromHex(customThemeJson.PrimaryColor);
                Device.BeginInvokeOnMainThread(() =>
                {
                    Application.Current.Resources["PrimaryColor"] = primaryColor;
                });
                return true;
            }

            return false;
        }

        /// <summary>
        /// LogoImage is an asset reference whose part after the first ':' is the asset id, so "a:b"
        /// gives "b" and "a:b:c" still gives "b". The first asset whose Description equals that id
        /// and whose Contents is non-null becomes the main logo. A reference without ':' or with no
        /// matching asset returns false.
        /// </summary>
        private bool InitMainLogoImage(CustomThemeJson customThemeJson, CustomTheme customTheme)
        {
            if (!string.IsNullOrEmpty(customThemeJson.LogoImage))
            {
                var assetReferenceParts = customThemeJson.LogoImage.Split(':');

                if (assetReferenceParts.Length > 1)
                {
                    if (customTheme.Assets != null && customTheme.Assets.Any())
                    {
                        var assetIdString = assetReferenceParts[1];
                        foreach (var asset in customTheme.Assets)
                        {
                            if (asset.Description == assetIdString)
                            {
                                if (asset.Contents != null)
                                {
                                    MainLogoImage = Base64Helper.ImageFromBytes(asset.Contents);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same asset lookup as InitMainLogoImage but sets AppBackgroundImage; a matching
        /// asset with null Contents is skipped and the search goes on.
        /// </summary>
        private bool InitBackgroundImage(CustomThemeJson customThemeJson, CustomTheme customTheme)
        {
            if (!string.IsNullOrEmpty(customThemeJson.AppBackgroundImage))
            {
                var assetReferenceParts = customThemeJson.AppBackgroundImage.Split(':');
                if (assetReferenceParts.Length > 1)
                {
                    if (customTheme.Assets != null && customTheme.Assets.Any())
                    {
                        var assetIdString = assetReferenceParts[1];
                        foreach (var asset in customTheme.Assets)
                        {
                            if (asset.Description == assetIdString)
                            {
                                if (asset.Contents != null)
                                {
                                    if (Device.Idiom == TargetIdiom.Phone)
                                    {
                                        AppBackgroundImage = Base64Helper.ImageFromBytes(asset.Contents);
                                    }
                                    else
                                    {
                                        AppBackgroundImage = Base64Helper.ImageFromBytes(asset.Contents);
                                    }
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Stores and persists the bytes even when they are null, so passing null also clears the
        /// saved logo. Only non-null bytes replace MainLogoImage and return true.
        /// </summary>
        public async Task<bool> InitMainLogoWithUserGroupLogo(byte[] logo)
        {
            _userGroupLogo = logo;
            await SaveUserGroupLogoSetting();

            if (logo != null)
            {
                MainLogoImage = Base64Helper.ImageFromBytes(logo);
                return true;
            }

            return false;
        }

        /// <summary>
        /// When the main logo slot holds a custom logo, the bundled logo goes to the secondary
        /// slot; otherwise SecondaryLogoImage is left as it is.
        /// </summary>
        public void InitSecondaryLogoWithDefaultLogo()
        {
            if (_isCustomMainLogo)
            {
                SecondaryLogoImage = ImageSource.FromFile("logo.png");
            }
        }
    }
}
