/*
 * Polls the server for changes to the plotted vehicles' positions and replots the ones that
 * changed. Start launches one DoWork loop. Every 10 seconds the loop asks for last known positions
 * modified after the newest timestamp already on the map, replaces each matching plotted entity,
 * batch-plots on the main thread and raises OnPositionsUpdated with the new and replaced
 * positions. Stop sets the volatile flag and awaits the loop, and the map's disposing event also
 * calls Stop. workerTask holds the single running worker.
 */
using MapControl.Logic.Maps;
using MapControl.Models.Plotting;
using WelteRo.Models;
using JaldeVia.Test.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using WelteRo.ApiAccess;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Common;

namespace JaldeVia.Test.Logic.ActiveTracking
{
    public class ActiveTrackingPositionUpdater
    {
        private ObjectPlotter _objectPlotter;
        private const int REFRESH_INTERVAL_SECONDS = 10;
        /// <summary>
        /// Read by the worker loop and written by Start and Stop, which may run on other threads;
        /// volatile makes the loop see the latest value.
        /// </summary>
        private volatile bool stop;
        private Task workerTask;

        public event Action<List<LastKnownPosition>, List<LastKnownPosition>> OnPositionsUpdated;

        public ActiveTrackingPositionUpdater(ObjectPlotter objectPlotter)
        {
            _objectPlotter = objectPlotter;
            _objectPlotter.OnMapDisposing += async () =>
            {
                await Stop();
            };
            // Starts in the stopped state, so the first Start can launch the worker.
            stop = true;
        }

        public void Start()
        {
            // Needs both the stop flag and no pending worker. A second Start while running, or
            // before Stop has cleared workerTask, does nothing.
            if (stop && workerTask == null)
            {
                stop = false;
                workerTask = DoWork();
            }
        }

        private async Task DoWork()
        {
            List<PlottableEntityLastKnownPosition> positions;
            while (!stop)
            {
                try
                {
                    // ToList takes a snapshot, so removals queued later in this pass do not change
                    // the list being walked.
                    positions = _objectPlotter.PlottableEntities.RelatedLastKnownPositions.Entities.Select(e => e as PlottableEntityLastKnownPosition).ToList();
                    if (positions.Count > 0)
                    {
                        var vehicleIds = positions.Select(p => p.LastKnownPosition.Vehicle_Id).ToList();
                        // The newest UtcLastModified among the plotted positions is the filter
                        // cutoff. If none has one, FirstOrDefault gives default(DateTime) as the
                        // cutoff.
                        var lastUpdate = positions
                            .Where(p => p.LastKnownPosition.UtcLastModified != null)
                            .OrderByDescending(p => p.LastKnownPosition.UtcLastModified)
                            .Select(p => p.LastKnownPosition.UtcLastModified.Value)
                            .FirstOrDefault();
                        string filterString = $"$filter=utcLastModified gt {lastUpdate.GetODataDateString()}";

                        // Requery the last known positions with an expand on the vehicle
                        var newPositions = await WelteRoClient.Instance.PostGetList<List<Guid>, LastKnownPosition>($"LastKnownPositions/_.getMany?{filterString}&$expand=vehicle($select=ignitionOn,registration)", vehicleIds, "vehicleIds");
                        if (newPositions != null && newPositions.Count > 0)
                        {
                            // Find the previous with the same last update
                            var samePositions = newPositions.Where(p => p.UtcLastModified == lastUpdate).ToList();
                            if (samePositions != null && samePositions.Count > 0)
                            {
                                samePositions.ForEach(d => newPositions.Remove(d));
                            }

                            // Update the positions
                            if (newPositions.Count > 0)
                            {
                                // Remove and replot to refresh the map ...
                                var matchingOldPositions = positions.Where(p =>
                                    newPositions.Any(np => np.Vehicle_Id == p.LastKnownPosition.Vehicle_Id)
                                ).ToList();
                                if (matchingOldPositions != null && matchingOldPositions.Count > 0)
                                {
                                    Console.WriteLine($"Active Tracking -> Old Positions: {matchingOldPositions.Count}, New Positions: {newPositions.Count}");
                                    foreach (var oldPosition in matchingOldPositions)
                                    {
                                        var newPosition = newPositions.FirstOrDefault(np => np.Vehicle_Id == oldPosition.LastKnownPosition.Vehicle_Id);
                                        if (newPosition != null)
                                        {
                                            // The callout state is copied so the replacement
                                            // entity shows its callout, and is centered, the same
                                            // way the old one was.
                                            var isCalloutInitialStateVisible = oldPosition.IsCalloutInitialStateVisible;
                                            // Removal is queued on the main thread while the new
                                            // entity is created on this thread.
                                            // BatchPlotRelatedEntities is queued after all
                                            // removals, so the map is plotted once per pass.
                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                _objectPlotter.PlottableEntities.RelatedLastKnownPositions.RemoveEntityFromList(oldPosition);
                                            });
                                            var plottedPosition = _objectPlotter.CreatePlottableEntity(newPosition);
                                            plottedPosition.IsCalloutInitialStateVisible = isCalloutInitialStateVisible;
                                            if (isCalloutInitialStateVisible)
                                            {
                                                Device.BeginInvokeOnMainThread(() =>
                                                {
                                                    plottedPosition.Center();
                                                });
                                            }
                                        }
                                    }
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        _objectPlotter.PlottableEntities.BatchPlotRelatedEntities();
                                    });
                                    // The replaced positions are passed along so listeners can
                                    // carry over state such as trails.
                                    OnPositionsUpdated?.Invoke(newPositions, matchingOldPositions.Select(p => p.LastKnownPosition).ToList());
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and reported to App Center Crashes, and the loop goes
                    // on, so one failed poll does not end tracking.
                    Console.WriteLine($"Failed to update last known positions: {ex}");
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                }
                await WaitForInterval();
            }
        }

        /// <summary>
        /// Waits up to 10 seconds in 10 ms steps and checks the stop flag at each step, so Stop
        /// does not have to wait out the rest of the interval.
        /// </summary>
        private async Task WaitForInterval()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            while (!stop && stopwatch.ElapsedMilliseconds < REFRESH_INTERVAL_SECONDS * 1000)
            {
                await Task.Delay(10);
            }
        }

        /// <summary>
        /// Returns at once if already stopped. Otherwise it signals the loop and awaits its current
        /// pass, swallowing worker exceptions. workerTask is cleared in finally so a later Start
        /// can launch a new worker.
        /// </summary>
        public async Task Stop()
        {
            if (stop) return;
            stop = true;
            try
            {
                if (workerTask != null)
                {
                    await workerTask;
                }
            }
            catch { }
            finally
            {
                workerTask = null;
            }
        }
    }
}
