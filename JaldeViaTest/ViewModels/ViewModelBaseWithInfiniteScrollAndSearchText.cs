/*
 * Adds a search box to the paged list view model: each SearchCommand call restarts a one-second
 * DelayedActivator, so RefreshData runs only after the calls pause for a full second.
 */
using JaldeVia.Test.Utils;
using System.Windows.Input;
using Xamarin.Forms;

namespace JaldeVia.Test.ViewModels
{
    public abstract class ViewModelBaseWithInfiniteScrollAndSearchText<TEntity> : ViewModelBaseWithInfiniteScroll<TEntity>
    {
        private string searchText;
        private ICommand searchCommand;
        private DelayedActivator delayedActivator;

        public string SearchText
        {
            get => searchText;
            set => SetField(ref searchText, value);
        }
        public ICommand SearchCommand
        {
            // The command's text argument is not used; each call only restarts the timer.
            get => searchCommand ?? (searchCommand = new Command<string>((text) => { delayedActivator.DelayExecution(); }));
        }
        public ViewModelBaseWithInfiniteScrollAndSearchText()
        {
            delayedActivator = new DelayedActivator(async () =>
            {
                await RefreshData();
            }, 1000);
        }
        public void ClearData()
        {
            Entities?.Clear();
            SearchText = null;
        }
    }
}
