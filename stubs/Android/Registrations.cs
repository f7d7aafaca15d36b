// Stand-in for the stock map renderer's registration in Xamarin.Forms.Maps.Android.
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Maps.Map), typeof(Xamarin.Forms.Maps.Android.MapRenderer))]
