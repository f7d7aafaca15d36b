/*
 * Keeps the style class of the item's outer container in step with a bindable string property,
 * applying it once after the XAML loads and again whenever the value changes.
 */
using Common;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Views.Facts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExceptionListViewItem : ContentView
    {
        /// <summary>
        /// Defaults to "flow-list-view-item"; each later change runs the handler below.
        /// </summary>
        public static BindableProperty ItemStyleClassProperty = BindableProperty.Create(nameof(ItemStyleClass), typeof(string), typeof(TripListItemView), "flow-list-view-item", BindingMode.OneWay, null, HandleItemStyleClassChanged);

        public string ItemStyleClass
        {
            get { return (string)GetValue(ItemStyleClassProperty); }
            set { SetValue(ItemStyleClassProperty, value); }
        }

        public ExceptionListViewItem()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates OuterContainer; the change handler
            // doesn't fire for the default value, so the default is applied here.
            UpdateOuterContainerStyle();

        }

        static void HandleItemStyleClassChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ExceptionListViewItem)?.UpdateOuterContainerStyle();
        }
        void UpdateOuterContainerStyle()
        {
            // Replaces the whole class list with one entry.
            OuterContainer.StyleClass = new List<string> { ItemStyleClass };
        }
    }
}
