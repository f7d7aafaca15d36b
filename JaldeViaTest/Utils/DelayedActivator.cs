/*
 * Debounces an action: each DelayExecution call cancels the pending wait and starts a new one, and
 * the action runs only when a wait finishes without being cancelled. Restart holds a one-slot
 * semaphore while it sets the shared stop flag, awaits the old worker and starts a new one, so two
 * restarts cannot start workers at the same time.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JaldeVia.Test.Utils
{
    public class DelayedActivator
    {
        private Action actionToExecute;
        private int millisecondsToWait;
        private Task workerTask;
        private SemaphoreSlim semaphore;
        private bool workerShouldStop;

        public DelayedActivator(Action actionToExecute, int millisecondsToWait = 300)
        {
            this.actionToExecute = actionToExecute;
            this.millisecondsToWait = millisecondsToWait;
            semaphore = new SemaphoreSlim(1);
        }

        public void DelayExecution()
        {
            Restart();
        }

        private async Task Restart()
        {
            await semaphore.WaitAsync();
            if (workerTask != null)
            {
                workerShouldStop = true;
                await workerTask;
            }
            workerShouldStop = false;
            workerTask = DoWork();
            semaphore.Release();
        }

        private async Task DoWork()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            // Polling every 10 ms, rather than one long delay, lets a restart end the old wait
            // within about 10 ms.
            while (stopwatch.ElapsedMilliseconds < millisecondsToWait && !workerShouldStop)
            {
                await Task.Delay(10);
            }
            if (!workerShouldStop)
            {
                actionToExecute();
            }
        }
    }
}
