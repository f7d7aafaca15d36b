/*
 * Supplies an infinite-scroll list of places from a collection it shares with another view model,
 * re-running RefreshData on every change to that collection and paging through it in descending
 * Description order; places count as equal when their Ids match.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Common;
using WelteRo;
using WelteRo.ApiAccess;
using WelteRo.Models;
using JaldeVia.Test.Models;
using Xamarin.Forms.Maps;

namespace JaldeVia.Test.ViewModels
{
    public class PlottedPlacesFactListPageViewModel : ViewModelBaseWithInfiniteScroll<Place>
    {
        private readonly ObservableCollection<Place> _places;

        public PlottedPlacesFactListPageViewModel(FactStatisticProperties properties, ObservableCollection<Place> places)
        {
            _places = places;
            _places.CollectionChanged += async (sender, e) => await RefreshData();
        }

        protected override async Task<List<Place>> GetEntitiesAsync(int skip)
        {
            await Task.Delay(100);

            // Pages over the in-memory collection; if PAGE_SIZE were 20, skip 20 would yield the
            // 21st to 40th places.
            return _places.OrderByDescending(p => p.Description).Skip(skip).Take(PAGE_SIZE).ToList();
        }

        protected override bool AreEntitiesEqual(Place first, Place second)
        {
            return first.Id == second.Id;
        }
    }
}
