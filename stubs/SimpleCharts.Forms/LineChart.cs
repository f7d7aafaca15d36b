// Stand-in for the SimpleCharts.Forms package (not served): LineChart, a line through Entries. The
// entries are SimpleCharts.Entry objects, or any objects whose ValueProperty, LabelProperty and
// ValueLabelProperty name the properties to read. The chart keeps the resulting Points, places
// them across a view's size, and writes each place back to an item with float X and Y.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Entry = SimpleCharts.Entry;
using LineMode = SimpleCharts.LineMode;

namespace SimpleCharts.Forms
{
    public class LineChart : BindableObject
    {
        public static readonly BindableProperty EntriesProperty = BindableProperty.Create(nameof(Entries), typeof(IEnumerable), typeof(LineChart), null, propertyChanged: OnEntriesChanged);
        public static readonly BindableProperty DpiPropertyProperty = BindableProperty.Create(nameof(DpiProperty), typeof(float), typeof(LineChart), 1f);

        INotifyCollectionChanged observed;
        List<object> sources = new List<object>();
        double width, height;

        public IEnumerable Entries { get => (IEnumerable)GetValue(EntriesProperty); set => SetValue(EntriesProperty, value); }
        /// <summary>Screen density the drawing is scaled by.</summary>
        public float DpiProperty { get => (float)GetValue(DpiPropertyProperty); set => SetValue(DpiPropertyProperty, value); }
        public string ValueProperty { get; set; }
        public string LabelProperty { get; set; }
        public string ValueLabelProperty { get; set; }
        public LineMode LineMode { get; set; }
        public Color DefaultColor { get; set; }
        public Color BackgroundColor { get; set; }

        public IReadOnlyList<Entry> Points { get; private set; } = new Entry[0];

        internal event Action Changed;

        static void OnEntriesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var chart = (LineChart)bindable;
            if (chart.observed != null)
                chart.observed.CollectionChanged -= chart.OnEntriesCollectionChanged;
            chart.observed = newValue as INotifyCollectionChanged;
            if (chart.observed != null)
                chart.observed.CollectionChanged += chart.OnEntriesCollectionChanged;
            chart.Update();
        }

        void OnEntriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Update();

        void Update()
        {
            sources = Entries?.Cast<object>().ToList() ?? new List<object>();
            Points = sources.Select(ToEntry).ToList();
            Place(width, height);
            Changed?.Invoke();
        }

        Entry ToEntry(object item)
        {
            if (item is Entry entry && ValueProperty == null)
                return entry;
            var value = Read(item, ValueProperty ?? nameof(Entry.Value));
            return new Entry(value == null ? 0f : Convert.ToSingle(value, CultureInfo.InvariantCulture))
            {
                Label = Read(item, LabelProperty ?? nameof(Entry.Label))?.ToString(),
                ValueLabel = Read(item, ValueLabelProperty ?? nameof(Entry.ValueLabel))?.ToString(),
            };
        }

        static object Read(object item, string property) => item?.GetType().GetProperty(property)?.GetValue(item);

        /// <summary>Spreads the points evenly across the width, the highest value at the top.</summary>
        internal void Place(double viewWidth, double viewHeight)
        {
            width = viewWidth;
            height = viewHeight;
            if (width <= 0 || Points.Count == 0)
                return;
            var min = Points.Min(p => p.Value);
            var max = Points.Max(p => p.Value);
            for (var i = 0; i < Points.Count; i++)
            {
                var point = Points[i];
                point.X = (float)(width * (i + 0.5) / Points.Count);
                point.Y = (float)(max > min ? height * (max - point.Value) / (max - min) : height / 2);
                if (sources[i] != point)
                {
                    Write(sources[i], nameof(Entry.X), point.X);
                    Write(sources[i], nameof(Entry.Y), point.Y);
                }
            }
        }

        static void Write(object item, string property, float value)
        {
            var info = item?.GetType().GetProperty(property);
            if (info != null && info.CanWrite && info.PropertyType == typeof(float))
                info.SetValue(item, value);
        }

        /// <summary>The chart as text: each point's label with its value label.</summary>
        public override string ToString() =>
            string.Join(", ", Points.Select(p => $"{p.Label}: {p.ValueLabel ?? p.Value.ToString(CultureInfo.InvariantCulture)}"));
    }
}
