/*
 * Base view model that loads a list page by page, appending rows in pages of PAGE_SIZE to
 * Entities. LoadingCommand runs ProcessLoadingCommand, which derives the skip from the rows
 * received so far, calls the subclass's GetEntitiesAsync, drops rows that AreEntitiesEqual finds
 * already shown, and appends the rest. A null, empty or short page fixes TotalRecordsForFlow at
 * the final count, and a null or empty page also sets shouldStop until RefreshData clears the list
 * and restarts.
 */
using DLToolkit.Forms.Controls;
using JaldeVia.Test.Resources;
using JaldeVia.Test.Utils;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JaldeVia.Test.ViewModels
{
    public abstract class ViewModelBaseWithInfiniteScroll<TEntity> : ViewModelBaseWithListRefresh
    {
        private FlowObservableCollection<TEntity> entities;
        protected const int PAGE_SIZE = 20;
        /// <summary>
        /// Read both by LoadingCommand's can-execute check and by ProcessLoadingCommand; only
        /// RefreshData clears it.
        /// </summary>
        private bool shouldStop;
        private int receivedCount;
        private ICommand loadingCommand;
        /// <summary>
        /// int.MaxValue means the end of the list is not known yet; a short, empty or failed page
        /// replaces it with the final row count.
        /// </summary>
        private int totalRecordsForFlow;
        private bool isLoadingInfinite;

        public FlowObservableCollection<TEntity> Entities
        {
            get => entities;
            set => SetField(ref entities, value);
        }
        public ICommand LoadingCommand
        {
            get => loadingCommand;
            set => SetField(ref loadingCommand, value);
        }
        public int TotalRecordsForFlow
        {
            get => totalRecordsForFlow;
            set => SetField(ref totalRecordsForFlow, value);
        }
        public bool IsLoadingInfinite
        {
            get => isLoadingInfinite;
            set => SetField(ref isLoadingInfinite, value);
        }

        public ViewModelBaseWithInfiniteScroll()
        {
            Entities = new FlowObservableCollection<TEntity>();
            TotalRecordsForFlow = int.MaxValue;
            LoadingCommand = new Command(async args => await ProcessLoadingCommand(), o => !shouldStop);
        }

        private async Task ProcessLoadingCommand()
        {
            // A list holding 1 to 19 rows already has its short last page, so no further page is
            // requested; an empty list may still load.
            if (IsLoading || (Entities.Count > 0 && Entities.Count < PAGE_SIZE) || shouldStop)
                return;
            StartLoading();
            try
            {
                // Page number comes from the rows received since the list was empty, e.g. 40 rows
                // gives page 2 and skip 40; rows removed as duplicates still count, so paging
                // moves on past them.
                if (Entities.Count == 0)
                {
                    receivedCount = 0;
                }
                var page = receivedCount / PAGE_SIZE;
                var newEntities = await GetEntitiesByPageAsync(page);
                receivedCount += newEntities?.Count ?? 0;

                await Task.Delay(10);
                if (newEntities == null || newEntities.Count == 0)
                {
                    shouldStop = true;
                }
                if (newEntities == null)
                {
                    TotalRecordsForFlow = Entities.Count;
                    await Task.Delay(10);
                }
                else
                {
                    var numberOfRecords = newEntities.Count;
                    RemoveDuplicateEntities(newEntities);
                    // numberOfRecords is taken before duplicates are removed, so a page of 20 with
                    // 3 rows already shown still counts as full and does not end the list.
                    if (numberOfRecords < PAGE_SIZE)
                    {
                        // Example: 40 shown, 12 arrive and 2 are duplicates, so the total becomes
                        // 40 + 10 = 50.
                        TotalRecordsForFlow = Entities.Count + newEntities.Count;
                        await Task.Delay(10);
                    }
                }
                if (newEntities != null && newEntities.Count > 0)
                {
                    Entities.AddRange(newEntities);
                }
                else
                {
                    // The shown rows are cleared and added back unchanged, which raises collection
                    // change notifications even though no row was added.
                    var shownEntities = new List<TEntity>(Entities);
                    Entities.Clear();
                    Entities.AddRange(shownEntities);
                }
                newEntities = null;
            }
            catch (Exception ex)
            {
                // The failure is reported to the user and to crash tracking, and the list is
                // treated as ending at its current size; shouldStop stays unset, so a later load
                // can try again.
                SetError(String.Format("{0} {1} ", AppResources.ErrorMessageErrorGettingListOf, typeof(TEntity)), ex);
                Toast.ShortAlert(AppResources.ErrorMessageErrorLoadingData);
                Crashes.TrackError(ex);
                TotalRecordsForFlow = Entities.Count;
                await Task.Delay(10);
                var shownEntities = new List<TEntity>(Entities);
                Entities.Clear();
                Entities.AddRange(shownEntities);
            }
            finally
            {
                EndLoading();
            }
        }

        private async Task<List<TEntity>> GetEntitiesByPageAsync(int page)
        {
            var skip = page * PAGE_SIZE;
            return await GetEntitiesAsync(skip);
        }
        protected abstract Task<List<TEntity>> GetEntitiesAsync(int skip);
        private void RemoveDuplicateEntities(List<TEntity> newEntities)
        {
            if (newEntities != null && newEntities.Count > 0)
            {
                for (int i = 0; i < Entities.Count; i++)
                {
                    // Each shown row removes at most one matching new row, the first match found.
                    var first = newEntities.FirstOrDefault(e => AreEntitiesEqual(e, Entities[i]));
                    if (first != null)
                    {
                        newEntities.Remove(first);
                    }
                }
            }
        }
        protected abstract bool AreEntitiesEqual(TEntity first, TEntity second);

        public override async Task RefreshData()
        {
            // A page still loading is waited for first, so it cannot add its rows to the cleared
            // list.
            while (IsLoading)
            {
                await Task.Delay(10);
            }
            Entities.Clear();
            // With the list empty, the next load resets receivedCount, so paging starts again from
            // page 0 with an unknown total.
            shouldStop = false;
            TotalRecordsForFlow = int.MaxValue;
            await Task.Delay(10);
            await ProcessLoadingCommand();
        }

        public override void EndLoading()
        {
            base.EndLoading();
            IsLoadingInfinite = false;
        }
    }
}
