using Xamarin.Forms;

namespace JaldeVia.Test.Behaviors
{
    /// <summary>
    /// Runs the search bar's SearchCommand on every text change, so the list reloads while the
    /// user types (the view models delay the reload until typing pauses).
    /// </summary>
    public class SearchBarTextChangedBehavior : Behavior<SearchBar>
    {
        protected override void OnAttachedTo(SearchBar bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnSearchBarTextChanged;
        }

        protected override void OnDetachingFrom(SearchBar bindable)
        {
            bindable.TextChanged -= OnSearchBarTextChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnSearchBarTextChanged(object sender, TextChangedEventArgs e)
        {
            var searchBar = (SearchBar)sender;
            if (searchBar.SearchCommand != null && searchBar.SearchCommand.CanExecute(e.NewTextValue))
            {
                searchBar.SearchCommand.Execute(e.NewTextValue);
            }
        }
    }
}
