/*
 * Applies a bindable style-class string to the XAML-defined OuterContainer, so list items can be
 * restyled through binding. The constructor applies the initial value, and the property-changed
 * callback reapplies it on each later change.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Views.Facts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripListItemView : ContentView
    {
        #region Static Members

        /// <summary>
        /// Defaults to "flow-list-view-item" when nothing is bound.
        /// </summary>
        public static BindableProperty ItemStyleClassProperty = BindableProperty.Create("ItemStyleClass", typeof(string), typeof(TripListItemView), "flow-list-view-item", BindingMode.OneWay, null, HandleItemStyleClassChanged);

        #endregion

        #region Constructors
        public TripListItemView()
        {
            // OuterContainer is created here, so the style update must come after.
            InitializeComponent();

            // Needed because the change callback does not run for the default value.
            UpdateOuterContainerStyle();
        }
        #endregion

        #region Instance Members

        public string ItemStyleClass
        {
            get { return (string)GetValue(ItemStyleClassProperty); }
            set { SetValue(ItemStyleClassProperty, value); }
        }

        static void HandleItemStyleClassChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TripListItemView itemLayout)
                itemLayout.UpdateOuterContainerStyle();
        }

        void UpdateOuterContainerStyle()
        {
            // The list holds one entry and replaces any classes set on OuterContainer in XAML.
            this.OuterContainer.StyleClass = new List<string>() { ItemStyleClass };
        }

        #endregion
    }
}
