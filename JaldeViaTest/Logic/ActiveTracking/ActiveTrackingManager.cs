/*
 * Adds trails of the last 30 minutes to live vehicle position tracking. The manager owns an
 * ActiveTrackingPositionUpdater built on the same ObjectPlotter. Each batch of updated positions
 * the updater raises gets trail events for vehicles that already had a position, and the batch is
 * then raised again to subscribers. SetShowTrail clears every trail and, when the trail is on,
 * rebuilds the trails for all plotted positions with the updater paused, then restarts it.
 * Failures are reported through SetError instead of being thrown.
 */
using MapControl.Logic.Maps;
using MapControl.Models.Plotting;
using WelteRo.Models;
using JaldeVia.Test.Logic;
using JaldeVia.Test.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelteRo.ApiAccess;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Common;
using Common.Customization;

namespace JaldeVia.Test.Logic.ActiveTracking
{
    public class ActiveTrackingManager : ViewModelBase
    {
        private ActiveTrackingPositionUpdater positionUpdater;
        private ObjectPlotter objectPlotter;
        private const int TRAIL_LENGTH_MINUTES = 30;
        private bool showTrail;
        /// <summary>
        /// Raised with the new positions and the ones they replaced, only after any trail plotting
        /// for that batch has finished.
        /// </summary>
        public event Action<List<LastKnownPosition>, List<LastKnownPosition>> OnPositionsUpdated;

        public ActiveTrackingManager(ObjectPlotter objectPlotter)
        {
            this.objectPlotter = objectPlotter;
            this.positionUpdater = new ActiveTrackingPositionUpdater(objectPlotter);
            this.positionUpdater.OnPositionsUpdated += PositionUpdater_OnPositionsUpdated;
        }

        /// <summary>
        /// As an async void event handler nothing awaits it, so every exception has to be caught
        /// here. Trails are only extended for vehicles found in oldPositions while showTrail is
        /// set. All fetches run in parallel and the event fires once they all finish. A null or
        /// empty batch raises nothing.
        /// </summary>
        private async void PositionUpdater_OnPositionsUpdated(List<LastKnownPosition> newPositions, List<LastKnownPosition> oldPositions)
        {
            try
            {
                if (newPositions != null && newPositions.Count > 0)
                {
                    List<Task> tasks = new List<Task>();
                    foreach (LastKnownPosition newPosition in newPositions)
                    {
                        LastKnownPosition oldPosition = oldPositions.FirstOrDefault(op => op.Vehicle_Id == newPosition.Vehicle_Id);
                        if (oldPosition != null && showTrail)
                        {
                            tasks.Add(PlotVehicleTrail(newPosition, oldPosition));
                        }
                    }
                    await Task.WhenAll(tasks);
                    OnPositionsUpdated?.Invoke(newPositions, oldPositions);
                }
            }
            catch (Exception ex)
            {
                SetError(Resources.AppResources.ErrorMesssageFailedToUpdateActiveTrackingPositionsAndTail + ":", ex);
            }
        }

        /// <summary>
        /// Takes over the previous position's trail and drops events older than 30 minutes. It then
        /// fetches the events between the old and new timestamps and plots the trail on the main
        /// thread as an EventList attached to the plotted position. Without an old position, the
        /// window is the 30 minutes before the new timestamp.
        /// </summary>
        private async Task PlotVehicleTrail(LastKnownPosition newPosition, LastKnownPosition oldPosition = null)
        {
            // Setup some initial trail stuff
            newPosition.Trail = oldPosition?.Trail ?? new List<Event>();
            // ToList snapshots the expired events first, so Remove does not change the list while
            // it is being enumerated.
            newPosition.Trail.Where(e => e.UtcTimestamp < DateTime.UtcNow.AddMinutes(-TRAIL_LENGTH_MINUTES)).ToList().ForEach(o => newPosition.Trail.Remove(o));

            // Calculate the range of dates to search
            DateTime utcStartTime = oldPosition?.UtcTimestamp ?? newPosition.UtcTimestamp.AddMinutes(-TRAIL_LENGTH_MINUTES);
            DateTime utcEndTime = newPosition.UtcTimestamp;
            // A negative window, or one longer than 30 minutes, falls back to the last 30 minutes
            // before now. For example, an old timestamp 45 minutes before the new one is replaced.
            if (utcEndTime - utcStartTime < TimeSpan.Zero || utcEndTime - utcStartTime > TimeSpan.FromMinutes(TRAIL_LENGTH_MINUTES))
            {
                utcEndTime = DateTime.UtcNow;
                utcStartTime = DateTime.UtcNow.AddMinutes(-TRAIL_LENGTH_MINUTES);
            }

            // Grab non-plotted trail events
            await GetNewTrail(newPosition, utcStartTime, utcEndTime);

            var plottedPosition = (PlottableEntityRoot)objectPlotter.PlottableEntities.RelatedLastKnownPositions.GetPlottableEntityByObject(newPosition);
            var plottedEvents = objectPlotter.CreatePlottableEntity(new EventList(newPosition.Trail)
            {
                IsVehicleTrail = true
            }, plottedPosition) as PlottableEntityEventList;
            // The trail is only plotted when the plotter returns a PlottableEntityEventList; any
            // other result is skipped.
            if (plottedEvents != null)
            {
                PlotHelper.HandleExceptions(objectPlotter, plottedEvents, true);
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    plottedEvents.Plot();
                });
            }
        }

        /// <summary>
        /// Pages through the vehicle's events in the window, ordered by timestamp. It appends only
        /// events whose Id is not already in the trail, so overlapping windows add no duplicates.
        /// </summary>
        private static async Task GetNewTrail(LastKnownPosition newPosition, DateTime startDate, DateTime endDate)
        {
            var newTrail = await WelteRoClient.Instance.GetListViaPaging<Event>(
                $"Events?$orderby=utcTimestamp&utcStartDate={startDate.GetODataDateString()}&utcEndDate={endDate.GetODataDateString()}&vehicle_Id={newPosition.Vehicle_Id}",
                100
        );
            if (newTrail != null && newTrail.Count > 0)
            {
                Console.WriteLine($"Position: {newPosition.UtcTimestamp.ToShortTimeString()}, Last Event: {newTrail.Last().UtcTimestamp.ToShortTimeString()}");
                var matchingEvents = newTrail.Where(n => newPosition.Trail.Any(c => c.Id == n.Id)).ToList();
                if (matchingEvents.Count > 0)
                {
                    matchingEvents.ForEach(d => newTrail.Remove(d));
                }
                if (newTrail.Count > 0)
                {
                    newPosition.Trail.AddRange(newTrail);
                }
            }
        }

        /// <summary>
        /// Stops polling before clearing, then empties each plotted position's trail and removes
        /// its related events from the map.
        /// </summary>
        private async Task RemoveTrail()
        {
            await positionUpdater.Stop();
            foreach (PlottableEntityLastKnownPosition entity in objectPlotter.PlottableEntities.RelatedLastKnownPositions.Entities)
            {
                entity.LastKnownPosition.Trail = new List<Event>();
                entity.RelatedEvents.RemoveListFromMap();
            }
        }

        /// <summary>
        /// Sets IsLoading while it runs, which makes StartActiveTracking without force do nothing.
        /// Calling RemoveTrail first means each trail is rebuilt from an empty list over the full
        /// 30-minute window. Polling restarts only if every trail plotted; on failure the updater
        /// stays stopped.
        /// </summary>
        private async Task PlotTrail()
        {
            try
            {
                IsLoading = true;
                await positionUpdater.Stop();
                await RemoveTrail();
                List<Task> tasks = new List<Task>();
                foreach (PlottableEntityLastKnownPosition entity in objectPlotter.PlottableEntities.RelatedLastKnownPositions.Entities)
                {
                    tasks.Add(PlotVehicleTrail(entity.LastKnownPosition));
                }
                await Task.WhenAll(tasks);
                positionUpdater.Start();
            }
            catch (Exception ex)
            {
                SetError(Resources.AppResources.ErrorMessageFailedToPlotTrails + ":", ex);
            }
            finally
            {
                IsLoading = false;
                objectPlotter.DebugInternalMapObjects();
            }
        }

        public async Task SetShowTrail(bool showTrail)
        {
            this.showTrail = showTrail;
            await HandleTrailChange();
        }

        private async Task HandleTrailChange()
        {
            // Clears first, so turning the trail on never layers a new trail over an old one.
            await RemoveTrail();
            if (showTrail)
            {
                await PlotTrail();
            }
        }

        public async Task StopActiveTracking()
        {
            await positionUpdater.Stop();
        }

        /// <summary>
        /// Ignored while a trail rebuild is loading unless force is set. The updater itself ignores
        /// Start when a worker is already running.
        /// </summary>
        public void StartActiveTracking(bool force = false)
        {
            if (force || !IsLoading)
            {
                positionUpdater.Start();
            }
        }
    }
}
