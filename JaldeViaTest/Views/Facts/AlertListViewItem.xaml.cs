/*
 * A list item whose outer container takes its one style class from the bindable ItemStyleClass
 * property. The class is applied once after the XAML loads, and again each time the property
 * changes.
 */
using Common;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Views.Facts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertListViewItem : ContentView
    {
        public string ItemStyleClass {
            get { return (string)GetValue(ItemStyleClassProperty); }
            set { SetValue(ItemStyleClassProperty, value); }
        }

        // Using a BindableProperty as the backing store for ItemStyleClass. This enables animation, styling, binding, etc...
        public static BindableProperty ItemStyleClassProperty =
            BindableProperty.Create("ItemStyleClass", typeof(string), typeof(TripListItemView), defaultValue: "flow-list-view-item", defaultBindingMode: BindingMode.OneWay, propertyChanged: HandleItemStyleClassChanged);

        public AlertListViewItem()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, because OuterContainer exists only after the XAML
            // loads; this applies the default "flow-list-view-item" class, which raises no change
            // callback.
            this.UpdateOuterContainerStyle();
        }

        static void HandleItemStyleClassChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var currentListItem = bindable as AlertListViewItem;
            // Skips any bindable that is not an AlertListViewItem.
            currentListItem?.UpdateOuterContainerStyle();
        }

        void UpdateOuterContainerStyle()
        {
            // Replaces the whole class list with this single entry.
            OuterContainer.StyleClass = new List<string>() { ItemStyleClass };
        }
    }
}
