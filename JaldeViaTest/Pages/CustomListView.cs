/*
 * A flow list view whose parameterless constructor picks the cell caching strategy by platform,
 * while the other constructor hands a caller-chosen strategy straight to the base.
 */
using DLToolkit.Forms.Controls;
using Xamarin.Forms;

namespace JaldeVia.Test.Pages
{
    public class CustomListView : FlowListView
    {
        public CustomListView() : base(GetCachingStrategy())
        {
        }

        public CustomListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
        }

        /// <summary>
        /// iOS retains each element; every other platform recycles elements.
        /// </summary>
        private static ListViewCachingStrategy GetCachingStrategy() =>
            Device.RuntimePlatform == Device.iOS ? ListViewCachingStrategy.RetainElement : ListViewCachingStrategy.RecycleElement;
    }
}
