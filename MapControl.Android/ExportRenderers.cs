using MapControl.Android;
using MapControl.Logic.Maps;
using Xamarin.Forms;

// CustomMap gets this renderer instead of the stock map renderer, so it raises OnMapReady.
[assembly: ExportRenderer(typeof(CustomMap), typeof(CustomMapRenderer))]
