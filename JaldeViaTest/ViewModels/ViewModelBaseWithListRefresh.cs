/*
 * Base view model for refreshable lists: ListRefreshCommand runs the subclass's RefreshData, and
 * ItemTappedCommand passes LastTappedItem to OnItemSelected subscribers. It can also give a page a
 * toolbar button that switches between list and tile layouts, and StartLoading and EndLoading set
 * and clear the loading flags, with EndLoading also clearing IsRefreshing.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JaldeVia.Test.ViewModels
{
    public abstract class ViewModelBaseWithListRefresh : ViewModelBase
    {
        private Command listRefreshCommand;
        private bool isRefreshing;
        private ICommand itemTappedCommand;
        private object lastTappedItem;
        private int? _columnCount;
        private int _desiredColumnCount;
        private Color _flowTappedBackgroundColor;

        public abstract Task RefreshData();

        public Command ListRefreshCommand
        {
            get => listRefreshCommand ?? (listRefreshCommand = new Command(async () => { await RefreshData(); }));
        }
        public bool IsRefreshing
        {
            get => isRefreshing;
            set => SetField(ref isRefreshing, value);
        }
        public ICommand ItemTappedCommand
        {
            get
            {
                if (itemTappedCommand == null)
                    ItemTappedCommand = new Command(() => OnItemSelected?.Invoke(LastTappedItem));
                return itemTappedCommand;
            }
            private set => SetField(ref itemTappedCommand, value);
        }
        public object LastTappedItem
        {
            get => lastTappedItem;
            set => SetField(ref lastTappedItem, value);
        }
        public int? ColumnCount
        {
            get => _columnCount;
            set => SetField(ref _columnCount, value);
        }
        public int DesiredColumnCount
        {
            get => _desiredColumnCount;
            set => SetField(ref _desiredColumnCount, value);
        }

        public Color FlowTappedBackgroundColor
        {
            get => _flowTappedBackgroundColor;
            set => SetField(ref _flowTappedBackgroundColor, value);
        }

        public event Action<object> OnItemSelected;

        public ViewModelBaseWithListRefresh()
        {
            FlowTappedBackgroundColor = Color.FromRgba(0.2, 0.2, 0.2, 0.1);
        }

        public void InitTileListSwitch(ContentPage contentPage)
        {
            var button = new ToolbarItem { Text = " ", Priority = 0 };
            button.Clicked += (sender, e) =>
            {
                ColumnCount = ColumnCount == null ? 1 : (int?)null; //switch between list and tile view
                // The icon is picked from the new ColumnCount value, by the same rule the
                // SizeChanged handler uses.
                button.IconImageSource = ColumnCount == null ? "listcheck64.png" : "table264.png";
            };
            contentPage.ToolbarItems.Clear();
            contentPage.ToolbarItems.Add(button);
            // On pages narrower than 350 units the button is removed; on wider pages its icon is
            // refreshed and it is added back only when the toolbar is empty, since the toolbar was
            // cleared to hold just this button.
            contentPage.SizeChanged += async (sender, e) =>
            {
                await Task.Delay(10);
                if (contentPage.Width < 350)
                {
                    contentPage.ToolbarItems.Clear();
                }
                else
                {
                    button.IconImageSource = ColumnCount == null ? "listcheck64.png" : "table264.png";
                    if (contentPage.ToolbarItems.Count == 0)
                        contentPage.ToolbarItems.Add(button);
                }
            };
        }

        public void StartLoading()
        {
            IsLoading = true;
        }

        public virtual void EndLoading()
        {
            // Clearing IsRefreshing here ends a pull-to-refresh as soon as the load it started
            // ends.
            IsLoading = false;
            IsRefreshing = false;
        }
    }
}
