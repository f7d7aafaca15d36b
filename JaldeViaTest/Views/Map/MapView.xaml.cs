/*
 * Code-behind for a map screen that hosts a plotted map, a horizontally scrolling bottom button
 * bar with left and right arrows, and a slide-down settings menu. The first MapViewViewModel bound
 * to the view supplies the map content, the navigation target and the flags that size the menu. A
 * toolbar button on the enclosing page toggles that menu; it is created once a ContentPage
 * ancestor implementing IMenuContainerPage is found. Setup runs on binding and again on each size
 * allocation. Button handlers turn the view model's current selection into page navigation,
 * polling, pinning or an external maps launch.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using JaldeVia.Test.Logic;
using JaldeVia.Test.Models;
using JaldeVia.Test.Pages;
using JaldeVia.Test.Pages.Facts;
using JaldeVia.Test.Pages.UnitControl;
using JaldeVia.Test.Resources;
using JaldeVia.Test.Utils;
using JaldeVia.Test.ViewModels;
using SlideOverKit;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Views.Map
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapView
    {
        /// <summary>
        /// Latches after the first MapViewViewModel is handled, so later binding changes do not
        /// rebuild the map or re-run the binding-time setup.
        /// </summary>
        private bool _bindingContextSet;
        private MapViewViewModel _mapViewModel;
        private IMenuContainerPage _parentMenuContainerPage;
        private ContentPage _parentContentPage;
        private ToolbarItem _toolbarItemButton;
        

        public MapView()
        {
            InitializeComponent();

            InitArrows();
            // Insets come from the platform service and are stored on the shared
            // CommonInfoViewModel instance as soon as the view is built.
            CommonInfoViewModel.Instance.SafeAreaInsets = DependencyService.Get<Interfaces.ISafeAreaInsets>().GetSafeAreaInsets();
        }

        private void InitArrows()
        {
            var rightArrowRecognizer = new TapGestureRecognizer();
            rightArrowRecognizer.Tapped += RightArrow_Clicked;
            RightArrow.GestureRecognizers.Add(rightArrowRecognizer);

            var leftArrowRecognizer = new TapGestureRecognizer();
            leftArrowRecognizer.Tapped += LeftArrow_Clicked;
            LeftArrow.GestureRecognizers.Add(leftArrowRecognizer);
        }

        private async void LeftArrow_Clicked(object sender, EventArgs e)
        {
            // Each arrow tap scrolls the bottom bar 80 units horizontally with animation;
            // ScrollToAsync receives the raw offset, even below zero or past the end.
            await BottomScrollView.ScrollToAsync(BottomScrollView.ScrollX - 80, 0, true);
        }

        private async void RightArrow_Clicked(object sender, EventArgs e)
        {
            await BottomScrollView.ScrollToAsync(BottomScrollView.ScrollX + 80, 0, true);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Only the first MapViewViewModel is used, and the map content is built from its
            // plotter once. Setup can still fail here if the view has no parent page yet, which is
            // why OnSizeAllocated repeats it.
            if (BindingContext is MapViewViewModel mapViewModel && !_bindingContextSet)
            {
                _bindingContextSet = true;

                mapViewModel.Navigation = Navigation;
                MapContentView.Content = mapViewModel.ObjectPlotter.InitMap();

                _mapViewModel = mapViewModel;
                SetupSlidingMenu();
            }
        }

        private async void ActionBar_OnShown(object sender, ToggledEventArgs e)
        {
            // Widths are read 100 ms after the action bar toggles rather than at once, so the
            // check uses the layout as it stands after the change.
            await Task.Delay(100);
            InitRightArrowVisibility();
        }

        private void InitRightArrowVisibility()
        {
            // The right arrow shows only when the button row is wider than the visible scroll
            // area.
            RightArrow.IsVisible = !(BottomStackLayout.Width <= BottomScrollView.Width);
        }

        private void ScrollView_OnScrolled(object sender, ScrolledEventArgs e)
        {
            LeftArrow.IsVisible = e.ScrollX > 0;
            // Remaining scrollable width to the right. With a 500-wide row, a 300-wide viewport
            // and ScrollX 150, 50 remains and the arrow shows; at ScrollX 200 it is 0 and the
            // arrow hides. The threshold of 1 ignores fractional remainders.
            var scrollableScrollX = BottomStackLayout.Width - e.ScrollX - BottomScrollView.Width;

            RightArrow.IsVisible = scrollableScrollX >= 1;
        }

        private void CreateToolbarButton()
        {
            // Idempotent: once the button exists, repeated setup calls from OnSizeAllocated add
            // nothing.
            if (_toolbarItemButton != null)
            {
                return;
            }

            var parent = Parent;
            // Walks up the visual tree to the nearest ContentPage; if the chain ends first, the
            // view is not attached yet and setup is retried on a later call.
            while (!(parent is ContentPage))
            {
                if (parent?.Parent == null)
                {
                    return;
                }

                parent = parent.Parent;
            }

            _parentContentPage = parent as ContentPage;
            _parentMenuContainerPage = parent as IMenuContainerPage;
            // The page must be both a ContentPage, to hold the toolbar item, and an
            // IMenuContainerPage, to own the slide menu; otherwise no button is made.
            if (_parentContentPage == null || _parentMenuContainerPage == null)
            {
                return;
            }

            _toolbarItemButton = new ToolbarItem
            {
                Command = new Command(() =>
                {
                    if (_parentMenuContainerPage == null)
                    {
                        return;
                    }

                    // Toggles the menu through the page's hide or show actions, depending on
                    // whether it is currently shown.
                    if (_parentMenuContainerPage.SlideMenu.IsShown)
                        _parentMenuContainerPage.HideMenuAction?.Invoke();
                    else
                        _parentMenuContainerPage.ShowMenuAction?.Invoke();
                }),
                IconImageSource = "list264.png",
                Text = "Settings",
                Priority = 0
            };

            _parentContentPage.ToolbarItems.Add(_toolbarItemButton);
        }
        
        private void CreateSlidingMenu()
        {
            if (_parentMenuContainerPage == null)
                return;

            // Menu height is 57 for the button bar plus 38 for each visible toggle row; button
            // bar, alerts and labels give 57 + 38 + 38 = 133.
            var height = 0;
            if(_mapViewModel.IsButtonBarVisible)
                height += 57;
            if(_mapViewModel.IsShowAlertsVisible)
                height += 38;
            if(_mapViewModel.IsShowExceptionsVisible)
                height += 38;
            if(_mapViewModel.IsShowLabelsVisible)
                height += 38;
            if(_mapViewModel.IsShowPlaceEntryExitsVisible)
                height += 38;
            if(_mapViewModel.IsShowTripVisible)
                height += 38;
            if(_mapViewModel.IsShowTrailVisible)
                height += 38;

            // An existing SlideDownMenuView is only resized to the current flags, so repeated
            // setup does not replace it or attach another size handler.
            if (_parentMenuContainerPage.SlideMenu is SlideDownMenuView menuView)
            {
                menuView.InitSizeAndColor(height);
                return;
            }

            // The new menu shares this view's binding context, so its rows bind to the same view
            // model.
            _parentMenuContainerPage.SlideMenu = new SlideDownMenuView(height)
            {
                BindingContext = BindingContext
            };
            _parentMenuContainerPage.SlideMenu.OnSizeChanging += SlideMenuOnOnSizeChanging;
        }

        private void SlideMenuOnOnSizeChanging(double width, double height)
        {
            // Size changes are forwarded only when a view model is bound and the page's menu is a
            // SlideDownMenuView.
            if (_mapViewModel != null)
            {
                if (_parentMenuContainerPage.SlideMenu is SlideDownMenuView menuView)
                {
                    menuView.HandleSizeChanged(width, height);
                }
            }
        }

        private void SetupSlidingMenu()
        {
            // Guards calls from OnSizeAllocated that arrive before a view model has been bound.
            if (!_bindingContextSet)
                return;

            CreateToolbarButton();
            CreateSlidingMenu();
        }

        private async void ShowFactsButton_OnClicked(object sender, EventArgs e)
        {
            if(BindingContext is MapViewViewModel mapViewModel)
            {
                var factsProperties = new FactStatisticProperties();
                
                // The vehicle and place selections are checked separately, and each selection that
                // is set pushes its own facts page.
                if (mapViewModel.SelectedVehicleId.HasValue)
                {
                    await factsProperties.SetVehicleById(mapViewModel.SelectedVehicleId.Value);

                    if (mapViewModel.Navigation != null)
                    {
                        await mapViewModel.Navigation.PushAsync(new VehicleGroupFactsPage(factsProperties));
                    }
                }

                if (mapViewModel.SelectedPlaceId.HasValue)
                {
                    await factsProperties.SetPlaceById(mapViewModel.SelectedPlaceId.Value);
                    
                    if (mapViewModel.Navigation != null)
                    {
                        await mapViewModel.Navigation.PushAsync(new VehicleGroupFactsPage(factsProperties));
                    }
                }
            }
        }
        
        private async void OpenLocationButton_OnClickedAsync(object sender, EventArgs e)
        {
            if (BindingContext is MapViewViewModel mapViewModel)
            {
                string url = null;
                
                // A launch URL is built only when a position and a non-empty description are both
                // selected, and only on iOS or Android; otherwise url stays null and nothing
                // opens.
                if (mapViewModel.SelectedPosition is Position coordinate && !string.IsNullOrEmpty(mapViewModel.SelectedDescription))
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        // The label is escaped for the query string. Coordinates are written with
                        // six decimals and a decimal point, about 0.1 m, and z=18 sets a
                        // street-level zoom.
                        url = string.Format(CultureInfo.InvariantCulture, "http://{0}/?ll={1:0.000000},{2:0.000000}&z=18&q={3}", "maps.apple.com", coordinate.Latitude,coordinate.Longitude, Uri.EscapeDataString(mapViewModel.SelectedDescription));
                    }
                    else if (Device.RuntimePlatform == Device.Android)
                    {
                        // Android geo URI: the position is given both as the location and as the
                        // query point, with the escaped description in parentheses as the label,
                        // using invariant culture so the decimal separator is a point.
                        url = "geo:" + string.Format(CultureInfo.InvariantCulture, "{0:0.000000},{1:0.000000}?q={2:0.000000},{3:0.000000}" + "(" + "{4}" + ")", coordinate.Latitude, coordinate.Longitude, coordinate.Latitude, coordinate.Longitude, Uri.EscapeDataString(mapViewModel.SelectedDescription));
                    }
                }

                if (url == null) return;
                await Launcher.OpenAsync(new Uri(url));
            }
        }

        private async void UnitControllerButton_OnClicked(object sender, EventArgs e)
        {
            if (BindingContext is MapViewViewModel mapViewModel)
            {
                // The unit controller opens for the vehicle of the last known position, not for
                // SelectedVehicleId.
                if (mapViewModel.LastKnownPosition != null)
                {
                    await Navigation.PushAsync(new UnitControllerPage(mapViewModel.LastKnownPosition.Vehicle_Id));
                }
            }
        }

        private async void PollButton_OnClicked(object sender, EventArgs e)
        {
            if (BindingContext is MapViewViewModel mapViewModel)
            {
                if (mapViewModel.SelectedVehicleId.HasValue)
                {
                    await UnitControllerPageViewModel.PollVehicle(mapViewModel.SelectedVehicleId.Value);
                }
            }
        }

        private async void ShowStatisticsButton_OnClicked(object sender, EventArgs e)
        {
            if(BindingContext is MapViewViewModel mapViewModel)
            {
                if (mapViewModel.SelectedVehicleId.HasValue)
                {
                    var factsProperties = new FactStatisticProperties();
                    await factsProperties.SetVehicleById(mapViewModel.SelectedVehicleId.Value);
                    
                    if (mapViewModel.Navigation != null)
                    {
                        await mapViewModel.Navigation.PushAsync(new StatisticsPage(factsProperties));
                    }
                }
            }
        }

        private async void RemoveFromMapButton_OnClicked(object sender, EventArgs e)
        {
            if (BindingContext is MapViewViewModel mapViewModel)
            {
                await mapViewModel.RemoveSelectedEntityFromMap();
            }
        }
        
        private async void PinToMainMap_OnClicked(object sender, EventArgs e)
        {
            if (BindingContext is MapViewViewModel mapViewModel)
            {
                await mapViewModel.AddCurrentItemToMainMap();
                // The toast is shown after the pin call completes.
                Toast.ShortAlert(AppResources.PinnedToMainMap);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Each size allocation re-runs menu setup, which resizes the menu or retries the
            // toolbar button, and re-checks the right arrow against the new widths.
            if (_mapViewModel != null)
            {
                SetupSlidingMenu();
                InitRightArrowVisibility();
            }
        }

        private void OnMapTypeRoadTapped(object sender, EventArgs e)
        {
            if (_mapViewModel != null)
            {
                // The two frames act as a toggle: after switching to street view only the hybrid
                // option is visible, and the reverse handler below mirrors this.
                _mapViewModel.ObjectPlotter.Map.MapType = MapType.Street;
                MapTypeFrameRoad.IsVisible = false;
                MapTypeFrameHybrid.IsVisible = true;
            }
        }

        private void OnMapTypeHybridTapped(object sender, EventArgs e)
        {
            if (_mapViewModel != null)
            {
                _mapViewModel.ObjectPlotter.Map.MapType = MapType.Hybrid;
                MapTypeFrameRoad.IsVisible = true;
                MapTypeFrameHybrid.IsVisible = false;
            }
        }
    }
}
