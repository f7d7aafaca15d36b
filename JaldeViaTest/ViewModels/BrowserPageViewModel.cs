/*
 * Holds the fixed top-level browse list of two entries, vehicles and then places, each a
 * BrowserItem with a constant id and a localized description, built once when the view model is
 * constructed. The list is not reloaded, so a refresh does no work.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Common;
using JaldeVia.Test.Models;
using JaldeVia.Test.Resources;

namespace JaldeVia.Test.ViewModels
{
    public class BrowserPageViewModel : ViewModelBaseWithListRefresh
    {
        private static BrowserPageViewModel instance;

        /// <summary>
        /// The shared instance is created on first read, but the constructor is public, so other
        /// instances can also be created.
        /// </summary>
        public static BrowserPageViewModel Instance => instance ?? (instance = new BrowserPageViewModel());

        private ObservableCollection<BrowserItem> browserItems;

        public ObservableCollection<BrowserItem> BrowserItems
        {
            get { return browserItems; }
            private set { SetField(ref browserItems, value); }
        }

        public BrowserPageViewModel()
        {
            InitItems();
        }

        private void InitItems()
        {
            BrowserItems = new ObservableCollection<BrowserItem>();

            BrowserItems.Add(new BrowserItem
            {
                Id = Constants.BROWSER_ITEM_VEHICLES,
                Description = AppResources.Vehicles
            });

            BrowserItems.Add(new BrowserItem
            {
                Id = Constants.BROWSER_ITEM_PLACES,
                Description = AppResources.Places
            });
        }

        public override Task RefreshData()
        {
            // Returns an almost immediately completing task so callers of the list-refresh base
            // can await it as usual.
            return Task.Delay(1);
        }
    }
}
