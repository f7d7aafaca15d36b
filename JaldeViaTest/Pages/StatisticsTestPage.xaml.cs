/*
 * Lets the user select a point on either of two charts: each touch handler picks the entry whose X
 * lies nearest the touch, ignoring Y, and stores it on the GraphsViewModel set as BindingContext.
 */
using System;

using SimpleCharts;

using SkiaSharp.Views.Forms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JaldeVia.Test.Models;
using JaldeVia.Test.ViewModels;

namespace JaldeVia.Test.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StatisticsTestPage : ContentPage
	{
		public StatisticsTestPage ()
		{
			InitializeComponent ();
		    // Both touch handlers cast BindingContext to GraphsViewModel, so it must stay that
		    // type.
		    BindingContext = new GraphsViewModel();
        }

        void TopChart_OnTouch(object sender, SKTouchEventArgs e)
        {
            double distance = Double.MaxValue;
            SimpleCharts.Entry selected = null;
            // find the closest data point
            foreach (var item in (BindingContext as GraphsViewModel).GenericEntries)
            {
                var d = Math.Abs(item.X - e.Location.X);
                // Strict less-than keeps the first of equally near entries: with X at 10 and 30
                // and a touch at 20, the one at 10 wins.
                if (d < distance)
                {
                    selected = item;
                    distance = d;
                }
            }
            (BindingContext as GraphsViewModel).SelectedEntry = selected;
        }

	    void BottomChart_OnTouch(object sender, SKTouchEventArgs e)
	    {
	        double distance = Double.MaxValue;
	        TripCount selected = null;
	        // find the closest data point
	        foreach (var item in (BindingContext as GraphsViewModel).TripCounts)
	        {
	            // An empty TripCounts leaves selected null, so the selection is set to null.
	            var d = Math.Abs(item.X - e.Location.X);
	            if (d < distance)
	            {
	                selected = item;
	                distance = d;
	            }
	        }
	        (BindingContext as GraphsViewModel).SelectedTripCount = selected;
	    }
    }
}
