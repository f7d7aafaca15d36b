/*
 * A top-to-bottom slide-over panel is sized to the screen and anchored to its right edge, with map
 * zoom and pin buttons and a horizontally scrolling strip with arrow indicators. The constructor
 * sizes the panel from the main page, and HandleSizeChanged applies the same width rule to new
 * dimensions. The button handlers act only when the BindingContext is a MapViewViewModel.
 */
using SlideOverKit;
using System;
using JaldeVia.Test.Resources;
using JaldeVia.Test.ViewModels;
using JaldeVia.Test.Utils;
using Xamarin.Forms;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Views.Map
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SlideDownMenuView : SlideMenuView
    {
        public SlideDownMenuView(int slideMenuHeight)
        {
            InitializeComponent();
            InitSizeAndColor( slideMenuHeight );
            InitArrows();
        }

        /// <summary>
        /// Phones use the full width in portrait and half in landscape, and other idioms use a
        /// third. The measured content width can widen the panel but never past the screen, and
        /// LeftMargin keeps it flush right. For example, an 800x400 phone gives 400 available, and
        /// a 500 measurement yields WidthRequest 500 and LeftMargin 300.
        /// </summary>
        public void HandleSizeChanged( double width, double height )
        {            
            double availableWidth;
            if (Device.Idiom == TargetIdiom.Phone)
            {
                if (width < height)
                {
                    availableWidth = width;
                }
                else
                {
                    availableWidth = width / 2;
                }
            }
            else
            {
                availableWidth = width / 3;
            }
            
            var measurement = Measure( availableWidth, HeightRequest );
            WidthRequest = Math.Min( Math.Max( availableWidth, measurement.Request.Width ), width );
            LeftMargin = width - WidthRequest;                     
        }

        /// <summary>
        /// Uses the same width rule as HandleSizeChanged but reads Application.Current.MainPage, so
        /// the main page must already be set when the constructor runs.
        /// </summary>
        public void InitSizeAndColor(int slideMenuHeight)
        {
             HeightRequest = slideMenuHeight;

             double availableWidth;
             if (Device.Idiom == TargetIdiom.Phone)
             {
                 if (Application.Current.MainPage.Width < Application.Current.MainPage.Height)
                 {
                     availableWidth = Application.Current.MainPage.Width;
                 }
                 else
                 {
                     availableWidth = Application.Current.MainPage.Width / 2;
                 }
             }
             else
             {
                 availableWidth = Application.Current.MainPage.Width / 3;
             }
             var measurement = Measure( availableWidth, HeightRequest );
             WidthRequest = Math.Min( Math.Max( availableWidth, measurement.Request.Width ), Application.Current.MainPage.Width );
             LeftMargin = Application.Current.MainPage.Width - WidthRequest;
             System.Console.WriteLine( $"Slide Down Menu: WidthRequest={WidthRequest}, LeftMargin={LeftMargin}" );
             IsFullScreen = false;
             MenuOrientations = MenuOrientation.TopToBottom;
             BackgroundColor = Color.FromHex( "#B0375C7B" );
             BackgroundViewColor = Color.Transparent;

             // Because this runs after measuring, the extra 20 on iOS does not affect the width.
             if (Device.RuntimePlatform == Device.iOS)
             {
                 HeightRequest += 20;
             }
        }


		void ZoomToFitButton_OnClicked(object sender, EventArgs e)
		{				
            if (BindingContext is MapViewViewModel vm)
            {
                vm.ObjectPlotter.PlottableEntities.FitAndZoomToRelatedEntities();
            }
		}

		void ZoomToFactButton_OnClicked(object sender, EventArgs e)
		{		
			// Does nothing when the context is another type or nothing is currently plotted.
			var vm = BindingContext as MapViewViewModel;
            vm?.CurrentlyPlottedEntity?.FitAndZoom(false);            
		}

		async void PinToMainMapButton_OnClicked(object sender, EventArgs e)
		{		
			if (BindingContext is MapViewViewModel vm)
			{							
				// The toast appears only once the items have been added.
				await vm.AddPlottedItemsToMainMap();

				Toast.ShortAlert(AppResources.PinnedToMainMap);
			}
		}        

        private async void InitArrows()
        {
            // The recognizers are attached before the delay, so the arrows respond to taps
            // straight away.
            TapGestureRecognizer rightTapped = new TapGestureRecognizer();
            rightTapped.Tapped += RightArrow_Clicked;
            RightArrow.GestureRecognizers.Add( rightTapped );

            TapGestureRecognizer leftTapped = new TapGestureRecognizer();
            leftTapped.Tapped += LeftArrow_Clicked;
            LeftArrow.GestureRecognizers.Add( leftTapped );
            
            //Render
            await Task.Delay( 3000 );
            // Shows the right arrow only if the strip is wider than the scroll view after both
            // have had time to size.
            RightArrow.IsVisible = !( TopStackLayout.Width <= TopScrollView.Width );
        }

        private void ScrollView_OnScrolled( object sender, ScrolledEventArgs e )
        {
            LeftArrow.IsVisible = e.ScrollX > 0;
            // Keeps the right arrow while at least one unit of strip lies past the right edge. For
            // example, a 500 strip in a 300 view at ScrollX 200 leaves 0, so the arrow hides.
            RightArrow.IsVisible = TopStackLayout.Width - e.ScrollX - TopScrollView.Width >= 1;
        }

        /// <summary>
        /// Each tap moves the strip 80 units from its current offset, with animation.
        /// </summary>
        private async void LeftArrow_Clicked(object sender, EventArgs e) => await TopScrollView.ScrollToAsync( TopScrollView.ScrollX - 80, 0, true );

        private async void RightArrow_Clicked(object sender, EventArgs e) => await TopScrollView.ScrollToAsync( TopScrollView.ScrollX + 80, 0, true );
    }
}
