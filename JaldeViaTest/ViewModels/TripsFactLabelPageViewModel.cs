/*
 * Lists every label with a check mark for those attached to one trip, and writes the checked set
 * back to the server whenever a mark changes. All labels arrive in one load. Each wrapper's
 * PropertyChanged triggers a post of the full selection to the trip's setLabels action, and a
 * semaphore lets only one post run at a time.
 */
using WelteRo.ApiAccess;
using WelteRo.Models;
using JaldeVia.Test.Models;
using JaldeVia.Test.Resources;
using JaldeVia.Test.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace JaldeVia.Test.ViewModels
{
    public class TripsFactLabelPageViewModel : ViewModelBaseWithInfiniteScrollAndSearchText<TripsFactLabelPageViewModel.LabelSelectableData<Label>>
    {
        /// <summary>
        /// Wraps an item with a Selected flag whose changes are raised through SetField; the page
        /// uses this flag as its check mark.
        /// </summary>
        public class LabelSelectableData<T> : ModelBase
        {
            public T Label { get; set; }

            public bool _selected;

            public bool Selected
            {
                get => _selected;
                set => SetField(ref _selected, value);
            }
        }

        public Trip Trip { get; set; }

        /// <summary>
        /// Single-slot semaphore that queues the label posts one behind another.
        /// </summary>
        private readonly SemaphoreSlim saving = new SemaphoreSlim(1);

        public TripsFactLabelPageViewModel(Trip trip)
        {
            Trip = trip;
        }

        protected override async Task<List<LabelSelectableData<Label>>> GetEntitiesAsync(int skip)
        {
            // All labels come back on the first call, so any later page request (skip above zero)
            // returns null rather than a further batch.
            if (skip > 0)
            {
                return null;
            }

            var labels = await WelteRoClient.Instance.GetList<Label>("Labels?$select=id,description,isSystemLabel&$orderby=isSystemLabel%20desc,description");
            var tripLabels = await WelteRoClient.Instance.GetList<Label>("Trips(" + Trip.Id + ")/labels");

            // Labels come sorted with system labels first, then by description. A label starts
            // selected when its Id occurs among the trip's labels.
            var result = labels.Select(x => new LabelSelectableData<Label>()
            {
                Label = x,
                Selected = tripLabels.Any(o => o.Id == x.Id),
            }).ToList();

            // Handlers are attached only after Selected has been set from the server data, so
            // building the list posts nothing.
            result.ForEach(x => x.PropertyChanged += Label_SelectedChanged);

            return result;
        }

        /// <summary>
        /// This runs for any property change, not only Selected. Each change posts the complete set
        /// of selected ids; the posts go one at a time, so the last one stores the latest set.
        /// </summary>
        private async void Label_SelectedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            await saving.WaitAsync();
            try
            {
                StartLoading();   

                await WelteRoClient.Instance.PostGetSingle<object, Label>("Trips(" + Trip.Id + ")/_.setLabels", new
                {
                    Ids = Entities
                    .Where(x => x.Selected)
                    .Select(x => x.Label.Id)
                    .ToList()
                });
            }
            catch (Exception ex)
            {
                SetError(AppResources.ErrorMessageErrorGettingVehicleData + ":", ex);
                Toast.ShortAlert(AppResources.ErrorMessageErrorLoadingData);
            }
            finally
            {
                EndLoading();
                saving.Release();
            }
        }

        protected override bool AreEntitiesEqual(LabelSelectableData<Label> first, LabelSelectableData<Label> second)
        {
            // Wrappers count as the same entity when their labels share an Id.
            return first.Label.Id == second.Label.Id;
        }
    }
}
