/*
 * Checks that the behaviour runs the search bar's SearchCommand with each new Text while it is
 * attached.
 */
using System.Collections.Generic;
using JaldeVia.Test.Behaviors;
using Xamarin.Forms;
using Xunit;

namespace App.Logic.Tests
{
    public class SearchBarTextChangedBehaviorTests
    {
        [Fact]
        public void RunsTheSearchCommandWithEachNewTextUntilDetached()
        {
            var searched = new List<string>();
            var searchBar = new SearchBar { SearchCommand = new Command<string>(text => searched.Add(text)) };
            var behavior = new SearchBarTextChangedBehavior();
            searchBar.Behaviors.Add(behavior);

            searchBar.Text = "tr";
            searchBar.Text = "truck";
            // Once the behaviour is removed, later text changes no longer reach the command, so
            // "van" is never recorded.
            searchBar.Behaviors.Remove(behavior);
            searchBar.Text = "van";

            Assert.Equal(new[] { "tr", "truck" }, searched);
        }
    }
}
