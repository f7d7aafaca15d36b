/*
 * Keeps the style class of the OuterContainer in step with the bindable ItemStyleClass value,
 * applying it once at construction and again each time the property changes.
 */
using JaldeVia.Test.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Views.Facts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaceListItemView : ContentView
    {
        #region Properties

        /// <summary>
        /// Defaults to "flow-list-view-item", and HandleItemStyleClassChanged runs after each
        /// change in value.
        /// </summary>
        public static BindableProperty ItemStyleClassProperty = BindableProperty.Create("ItemStyleClass", typeof(string), typeof(TripListItemView), "flow-list-view-item", BindingMode.OneWay, null, HandleItemStyleClassChanged);

        public string ItemStyleClass
        {
            get
            {
                return (string)GetValue(ItemStyleClassProperty);
            }
            set
            {
                SetValue(ItemStyleClassProperty, value);
            }
        }

        #endregion

        #region Constructors

        public PlaceListItemView()
        {
            this.InitializeComponent();

            // The change callback does not fire for the default value, so the default must be
            // applied here.
            this.UpdateOuterContainerStyle();
        }
        private static void HandleItemStyleClassChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (PlaceListItemView)bindable;

            view?.UpdateOuterContainerStyle();
        }

        private void UpdateOuterContainerStyle()
        {
            // Replaces the whole list, so the container keeps only this one class.
            this.OuterContainer.StyleClass = new List<string>() { this.ItemStyleClass };
        }

        #endregion
    }
}
