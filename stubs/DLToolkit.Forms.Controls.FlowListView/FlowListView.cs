// Stand-in for DLToolkit.Forms.Controls.FlowListView (package not served): FlowListView, a Forms
// ListView whose rows each hold up to FlowColumnCount items of FlowItemsSource (or as many columns
// of FlowColumnMinWidth as its width takes), each item's view built from FlowColumnTemplate. A
// tapped item becomes FlowLastTappedItem and runs FlowItemTappedCommand; while fewer items than
// FlowTotalRecords are held, a last row from FlowLoadingTemplate is shown, and when that row
// appears FlowLoadingCommand runs with FlowIsLoadingInfinite set.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty = Create(nameof(FlowItemsSource), typeof(IList), null, OnFlowItemsSourceChanged);
        public static readonly BindableProperty FlowColumnTemplateProperty = Create(nameof(FlowColumnTemplate), typeof(DataTemplate), null, Rebuild);
        public static readonly BindableProperty FlowLoadingTemplateProperty = Create(nameof(FlowLoadingTemplate), typeof(DataTemplate), null, Rebuild);
        public static readonly BindableProperty FlowColumnMinWidthProperty = Create(nameof(FlowColumnMinWidth), typeof(double), 50d, UpdateDesiredColumnCount);
        public static readonly BindableProperty FlowColumnCountProperty = Create(nameof(FlowColumnCount), typeof(int?), null, Rebuild);
        static readonly BindablePropertyKey FlowDesiredColumnCountPropertyKey = BindableProperty.CreateReadOnly(nameof(FlowDesiredColumnCount), typeof(int), typeof(FlowListView), 1, BindingMode.OneWayToSource);
        public static readonly BindableProperty FlowDesiredColumnCountProperty = FlowDesiredColumnCountPropertyKey.BindableProperty;
        public static readonly BindableProperty FlowIsLoadingInfiniteEnabledProperty = Create(nameof(FlowIsLoadingInfiniteEnabled), typeof(bool), false, Rebuild);
        public static readonly BindableProperty FlowIsLoadingInfiniteProperty = Create(nameof(FlowIsLoadingInfinite), typeof(bool), false, null, BindingMode.TwoWay);
        public static readonly BindableProperty FlowLoadingCommandProperty = Create(nameof(FlowLoadingCommand), typeof(ICommand), null);
        public static readonly BindableProperty FlowTotalRecordsProperty = Create(nameof(FlowTotalRecords), typeof(int), 0, Rebuild);
        public static readonly BindableProperty FlowItemTappedCommandProperty = Create(nameof(FlowItemTappedCommand), typeof(ICommand), null);
        public static readonly BindableProperty FlowLastTappedItemProperty = Create(nameof(FlowLastTappedItem), typeof(object), null, null, BindingMode.TwoWay);
        // Tap highlight colour and time: kept for the XAML; the device shows no highlight.
        public static readonly BindableProperty FlowTappedBackgroundColorProperty = Create(nameof(FlowTappedBackgroundColor), typeof(Color), Color.Transparent);
        public static readonly BindableProperty FlowTappedBackgroundDelayProperty = Create(nameof(FlowTappedBackgroundDelay), typeof(int), 0);

        static readonly object LoadingRow = new object();
        INotifyCollectionChanged observed;

        public FlowListView() : this(ListViewCachingStrategy.RetainElement)
        {
        }

        public FlowListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
            ItemTemplate = new DataTemplate(() => new FlowRowCell(this));
            ItemTapped += (sender, e) =>
            {
                SelectedItem = null;
                if (e.Item is List<object> row && row.Count == 1)
                    OnFlowItemTapped(row[0]);
            };
            ItemAppearing += (sender, e) =>
            {
                var command = FlowLoadingCommand;
                if (e.Item != LoadingRow || FlowIsLoadingInfinite || command == null || !command.CanExecute(null))
                    return;
                FlowIsLoadingInfinite = true;
                command.Execute(null);
            };
        }

        /// <summary>Registers the platform parts; this stand-in has none.</summary>
        public static void Init()
        {
        }

        public IList FlowItemsSource { get => (IList)GetValue(FlowItemsSourceProperty); set => SetValue(FlowItemsSourceProperty, value); }
        public DataTemplate FlowColumnTemplate { get => (DataTemplate)GetValue(FlowColumnTemplateProperty); set => SetValue(FlowColumnTemplateProperty, value); }
        public DataTemplate FlowLoadingTemplate { get => (DataTemplate)GetValue(FlowLoadingTemplateProperty); set => SetValue(FlowLoadingTemplateProperty, value); }
        public double FlowColumnMinWidth { get => (double)GetValue(FlowColumnMinWidthProperty); set => SetValue(FlowColumnMinWidthProperty, value); }
        public int? FlowColumnCount { get => (int?)GetValue(FlowColumnCountProperty); set => SetValue(FlowColumnCountProperty, value); }
        public int FlowDesiredColumnCount { get => (int)GetValue(FlowDesiredColumnCountProperty); private set => SetValue(FlowDesiredColumnCountPropertyKey, value); }
        public bool FlowIsLoadingInfiniteEnabled { get => (bool)GetValue(FlowIsLoadingInfiniteEnabledProperty); set => SetValue(FlowIsLoadingInfiniteEnabledProperty, value); }
        public bool FlowIsLoadingInfinite { get => (bool)GetValue(FlowIsLoadingInfiniteProperty); set => SetValue(FlowIsLoadingInfiniteProperty, value); }
        public ICommand FlowLoadingCommand { get => (ICommand)GetValue(FlowLoadingCommandProperty); set => SetValue(FlowLoadingCommandProperty, value); }
        public int FlowTotalRecords { get => (int)GetValue(FlowTotalRecordsProperty); set => SetValue(FlowTotalRecordsProperty, value); }
        public ICommand FlowItemTappedCommand { get => (ICommand)GetValue(FlowItemTappedCommandProperty); set => SetValue(FlowItemTappedCommandProperty, value); }
        public object FlowLastTappedItem { get => GetValue(FlowLastTappedItemProperty); set => SetValue(FlowLastTappedItemProperty, value); }
        public Color FlowTappedBackgroundColor { get => (Color)GetValue(FlowTappedBackgroundColorProperty); set => SetValue(FlowTappedBackgroundColorProperty, value); }
        public int FlowTappedBackgroundDelay { get => (int)GetValue(FlowTappedBackgroundDelayProperty); set => SetValue(FlowTappedBackgroundDelayProperty, value); }

        static BindableProperty Create(string name, System.Type type, object defaultValue, BindableProperty.BindingPropertyChangedDelegate changed = null, BindingMode mode = BindingMode.OneWay) =>
            BindableProperty.Create(name, type, typeof(FlowListView), defaultValue, mode, propertyChanged: changed);

        static void Rebuild(BindableObject bindable, object oldValue, object newValue) => ((FlowListView)bindable).BuildRows();

        static void OnFlowItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (FlowListView)bindable;
            if (list.observed != null)
                list.observed.CollectionChanged -= list.OnFlowItemsChanged;
            list.observed = newValue as INotifyCollectionChanged;
            if (list.observed != null)
                list.observed.CollectionChanged += list.OnFlowItemsChanged;
            list.BuildRows();
        }

        static void UpdateDesiredColumnCount(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (FlowListView)bindable;
            var columns = list.Width > 0 && list.FlowColumnMinWidth > 0 ? (int)(list.Width / list.FlowColumnMinWidth) : 1;
            if (columns < 1)
                columns = 1;
            if (columns == list.FlowDesiredColumnCount)
                return;
            list.FlowDesiredColumnCount = columns;
            if (list.FlowColumnCount == null)
                list.BuildRows();
        }

        void OnFlowItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => BuildRows();

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            UpdateDesiredColumnCount(this, null, null);
        }

        /// <summary>Groups the items into rows of the column count, plus the loading row.</summary>
        void BuildRows()
        {
            var items = FlowItemsSource;
            if (items == null || FlowColumnTemplate == null)
            {
                ItemsSource = null;
                return;
            }
            var columns = FlowColumnCount ?? FlowDesiredColumnCount;
            if (columns < 1)
                columns = 1;
            var rows = new List<object>();
            List<object> row = null;
            foreach (var item in items)
            {
                if (row == null || row.Count == columns)
                    rows.Add(row = new List<object>(columns));
                row.Add(item);
            }
            if (FlowIsLoadingInfiniteEnabled && items.Count < FlowTotalRecords)
                rows.Add(LoadingRow);
            ItemsSource = rows;
        }

        /// <summary>
        /// A tap here only sets FlowLastTappedItem and runs the command; the library also raises a
        /// FlowItemTapped event, which this stub does not have.
        /// </summary>
        void OnFlowItemTapped(object item)
        {
            FlowLastTappedItem = item;
            var command = FlowItemTappedCommand;
            if (command != null && command.CanExecute(item))
                command.Execute(item);
        }

        static object CreateContent(DataTemplate template, object item, BindableObject container) =>
            template is DataTemplateSelector selector ? selector.SelectTemplate(item, container).CreateContent() : template.CreateContent();

        /// <summary>One list row: the loading view, or a grid with one column per item.</summary>
        class FlowRowCell : ViewCell
        {
            readonly FlowListView list;

            public FlowRowCell(FlowListView list) => this.list = list;

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                if (BindingContext == LoadingRow)
                {
                    var content = list.FlowLoadingTemplate == null ? null : CreateContent(list.FlowLoadingTemplate, null, list);
                    View = content as View ?? (content as ViewCell)?.View ?? new ContentView();
                }
                else if (BindingContext is List<object> items)
                {
                    var grid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
                    var columns = list.FlowColumnCount ?? list.FlowDesiredColumnCount;
                    for (var i = 0; i < columns; i++)
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    for (var i = 0; i < items.Count; i++)
                    {
                        var item = items[i];
                        var content = CreateContent(list.FlowColumnTemplate, item, list);
                        var view = content as View ?? (content as ViewCell)?.View;
                        if (view == null)
                            continue;
                        view.BindingContext = item;
                        view.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => list.OnFlowItemTapped(item)) });
                        grid.Children.Add(view, i, 0);
                    }
                    View = grid;
                }
            }
        }
    }
}
