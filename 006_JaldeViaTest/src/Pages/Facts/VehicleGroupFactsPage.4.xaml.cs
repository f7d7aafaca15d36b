namespace JaldeVia.Test.Pages.Facts {
    public partial class VehicleGroupFactsPage : global::Xamarin.Forms.ContentPage {
        /// <summary>
        /// Static factory, so the template does not depend on the page instance.
        /// </summary>
        private static global::Xamarin.Forms.DataTemplate CreateListLoadingTemplate() {
            // The lambda runs once per realized row, so each row gets its own cell and view.
            return new global::Xamarin.Forms.DataTemplate(() => new global::Xamarin.Forms.ViewCell {
                View = new global::JaldeVia.Test.Views.Common.ListLoadingView()
            });
        }
    }
}
