/*
 * Code-behind for a page with a horizontally scrolling bottom bar and a content area whose nested
 * list view follows the entity picker's selection. The constructor creates one view model, sets it
 * as the binding context and attaches tap recognizers to the left and right arrows. That same view
 * model instance is passed to each nested view the picker creates. Arrow visibility is recomputed
 * from layout widths when the bar is shown and on every scroll. Selection mode is turned off each
 * time the page appears and whenever a non-null entity is picked.
 */
using JaldeVia.Test.Resources;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.MainMap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMapListPage : ContentPage
    {
        /// <summary>
        /// Single view model shared by the page's bindings and every nested list view built in
        /// EntityPicker_SelectedIndexChanged.
        /// </summary>
        MainMapListPageViewModel viewModel;

        public MainMapListPage()
        {
            InitializeComponent();

            // An empty title hides the back-button text on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, "");

            viewModel = new MainMapListPageViewModel();
            BindingContext = viewModel;
            // Must follow InitializeComponent, because RightArrow and LeftArrow are created by the
            // XAML.
            InitArrows();
        }
        private void InitArrows()
        {

            // The arrows respond to taps through recognizers attached here rather than through
            // their own click events.
            var rightArrowRecognizer = new TapGestureRecognizer();
            rightArrowRecognizer.Tapped += RightArrow_Clicked;
            RightArrow.GestureRecognizers.Add(rightArrowRecognizer);

            var leftRecognizer = new TapGestureRecognizer();
            leftRecognizer.Tapped += LeftArrow_Clicked;
            LeftArrow.GestureRecognizers.Add(leftRecognizer);
        }

        private async void LeftArrow_Clicked(object sender, System.EventArgs e)
        {
            // Each tap scrolls the bar 80 units left, animated.
            await BottomScrollView.ScrollToAsync(BottomScrollView.ScrollX - 80, 0, true);
        }

        private async void RightArrow_Clicked(object sender, System.EventArgs e)
        {
            // Each tap scrolls the bar 80 units right, animated.
            await BottomScrollView.ScrollToAsync(BottomScrollView.ScrollX + 80, 0, true);
        }

        private async void SelectionBar_OnShown(object sender, ToggledEventArgs e)
        {
            // A short delay lets layout measure both widths first; the right arrow shows only when
            // the content is wider than the viewport.
            await System.Threading.Tasks.Task.Delay(100);
            RightArrow.IsVisible = BottomStackLayout.Width > BottomScrollView.Width;
        }

        private void ScrollView_OnScrolled(object sender, ScrolledEventArgs e)
        {
            LeftArrow.IsVisible = e.ScrollX > 0;
            // The right arrow shows only while at least one unit of content lies past the right
            // edge, which tolerates fractional offsets: with content 500, viewport 300 and ScrollX
            // 199.5, only 0.5 remains, so it hides.
            RightArrow.IsVisible = BottomStackLayout.Width - e.ScrollX - BottomScrollView.Width >= 1;
        }

        private void EntityPicker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A null selection leaves the current nested content unchanged.
            if (viewModel.SelectedEntityPickerItem != null)
            {
                // Leave selection mode when changing tabs (list type)
                viewModel.IsSelectionModeEnabled = false;

                if (viewModel.SelectedEntityPickerItem.EntityId == Common.Constants.ENTITY_TRIP)
                {
                    NestedListContentView.Content = new MainMapListPageTripsView(viewModel);
                }
                else if (viewModel.SelectedEntityPickerItem.EntityId == Common.Constants.ENTITY_VEHICLE)
                {
                    NestedListContentView.Content = new MainMapListPageVehiclesView(viewModel);
                }
                else if (viewModel.SelectedEntityPickerItem.EntityId == Common.Constants.ENTITY_EXCEPTION)
                {
                    NestedListContentView.Content = new MainMapListPageExceptionsView(viewModel);
                }
                else if (viewModel.SelectedEntityPickerItem.EntityId == Common.Constants.ENTITY_PLACE)
                {
                    NestedListContentView.Content = new MainMapListPagePlacesView(viewModel);
                }
                else if (viewModel.SelectedEntityPickerItem.EntityId == Common.Constants.ENTITY_ALERT)
                {
                    NestedListContentView.Content = new MainMapListPageAlertsView(viewModel);
                }
                else
                {
                    // An unrecognized entity id clears the nested area.
                    NestedListContentView.Content = null;
                }
            }
        }

        private void OnToggleSelectionButtonClicked(object sender, System.EventArgs e)
        {
            viewModel.IsSelectionModeEnabled = !viewModel.IsSelectionModeEnabled;
        }

        private void OnSelectAllButtonClicked(object sender, System.EventArgs e)
        {
            // Does nothing when no nested view model is current.
            viewModel.CurrentNestedViewModel?.SelectAllItems();
        }

        private void OnSelectNoneButtonClicked(object sender, System.EventArgs e)
        {
            viewModel.CurrentNestedViewModel?.DeselectAllItems();
        }

        private void RemoveSelectedButtonClicked(object sender, System.EventArgs e)
        {
            viewModel.CurrentNestedViewModel?.RemoveSelectedItems();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Selection mode is cleared on every appearance, including a return from another page.
            viewModel.IsSelectionModeEnabled = false;
        }
    }
}
