// Stand-in for the SimpleCharts.Forms package (not served): ChartView, the view that shows a Chart.
// With no canvas to draw on, it shows the chart as the text of a Label (each point's label and
// value label), places the points across its size, and raises Touch when touches are enabled.
using System;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace SimpleCharts.Forms
{
    public class ChartView : ContentView
    {
        public static readonly BindableProperty ChartProperty = BindableProperty.Create(nameof(Chart), typeof(LineChart), typeof(ChartView), null, propertyChanged: OnChartChanged);

        readonly Label text = new Label();

        public ChartView() => Content = text;

        public LineChart Chart { get => (LineChart)GetValue(ChartProperty); set => SetValue(ChartProperty, value); }
        public bool EnableTouchEvents { get; set; }

        public event EventHandler<SKTouchEventArgs> Touch;

        /// <summary>A touch at a point of the view, as the platform reports it.</summary>
        public void SendTouch(SKPoint location)
        {
            if (EnableTouchEvents)
                Touch?.Invoke(this, new SKTouchEventArgs(location));
        }

        static void OnChartChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ChartView)bindable;
            if (oldValue is LineChart old)
                old.Changed -= view.Show;
            if (newValue is LineChart chart)
            {
                chart.Changed += view.Show;
                SetInheritedBindingContext(chart, view.BindingContext);
                chart.Place(view.Width, view.Height);
            }
            view.Show();
        }

        void Show() => text.Text = Chart?.ToString();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (Chart != null)
                SetInheritedBindingContext(Chart, BindingContext);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            Chart?.Place(width, height);
        }
    }
}
