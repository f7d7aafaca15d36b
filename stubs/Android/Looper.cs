// Stand-in for the Android main thread's Looper and MessageQueue (Android.OS): one UI thread that
// runs posted work and timers in order. It also tells the device when the app is idle: nothing
// queued, no timer due now, nothing running and no request in flight.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper
    {
        private readonly object _lock = new object();
        private readonly Queue<Action> _queue = new Queue<Action>();
        private readonly List<(DateTime Due, long Seq, Action Action)> _timers = new List<(DateTime, long, Action)>();
        private long _timerSeq;
        private int _running;
        private int _requests;
        private long _workDone;
        private Thread _thread;

        public static Looper MainLooper { get; } = new Looper();

        /// <summary>Exceptions thrown by UI work go here when set; otherwise they leave RunOne (a crash).</summary>
        public event Action<Exception> UnhandledException;

        public bool IsCurrentThread => _thread == Thread.CurrentThread;

        public int RequestsInFlight => Volatile.Read(ref _requests);

        public long WorkDone => Interlocked.Read(ref _workDone);

        /// <summary>Binds the calling thread as the UI thread, with a synchronization context that posts here.</summary>
        public void Prepare()
        {
            // Android's Looper.prepare is static and throws when the thread already has a looper;
            // this one rebinds the UI thread to whichever thread calls it.
            _thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
        }

        public void Post(Action action)
        {
            lock (_lock)
            {
                _queue.Enqueue(action);
                Monitor.PulseAll(_lock);
            }
        }

        public void PostDelayed(Action action, TimeSpan delay)
        {
            lock (_lock)
            {
                // Due times use the wall clock here, where Android's MessageQueue uses uptime, so
                // a change of the system clock moves these timers.
                _timers.Add((DateTime.UtcNow + delay, _timerSeq++, action));
                Monitor.PulseAll(_lock);
            }
        }

        public void BeginRequest()
        {
            Interlocked.Increment(ref _requests);
        }

        public void EndRequest()
        {
            lock (_lock)
            {
                Interlocked.Decrement(ref _requests);
                Monitor.PulseAll(_lock);
            }
        }

        public bool IsIdle
        {
            get
            {
                lock (_lock)
                {
                    return IsIdleLocked();
                }
            }
        }

        /// <summary>Runs one queued item, or else one due timer, on the calling (UI) thread.</summary>
        private bool RunOne()
        {
            if (_thread == null)
            {
                Prepare();
            }
            else if (!IsCurrentThread)
            {
                throw new InvalidOperationException("The UI loop runs only on its own thread.");
            }

            Action action = null;
            lock (_lock)
            {
                // Posted work always runs before any timer here; Android orders every message by
                // due time, so there a delayed message that is already due runs before work posted
                // after it.
                if (_queue.Count > 0)
                {
                    action = _queue.Dequeue();
                }
                else if (NextTimer(out int index) is DateTime due && due <= DateTime.UtcNow)
                {
                    action = _timers[index].Action;
                    _timers.RemoveAt(index);
                }

                if (action == null)
                {
                    return false;
                }

                _running++;
            }

            try
            {
                action();
            }
            catch (Exception e) when (UnhandledException != null)
            {
                UnhandledException(e);
            }
            finally
            {
                lock (_lock)
                {
                    _running--;
                    _workDone++;
                    Monitor.PulseAll(_lock);
                }
            }

            return true;
        }

        /// <summary>Runs the loop on the calling thread until cancelled.</summary>
        public void Run(CancellationToken cancellationToken)
        {
            using (cancellationToken.Register(() => { lock (_lock) { Monitor.PulseAll(_lock); } }))
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    if (RunOne())
                    {
                        continue;
                    }

                    lock (_lock)
                    {
                        if (_queue.Count == 0 && !cancellationToken.IsCancellationRequested)
                        {
                            WaitLocked(DateTime.MaxValue);
                        }
                    }
                }
            }
        }

        private bool IsIdleLocked()
        {
            return _queue.Count == 0 && _running == 0 && RequestsInFlight == 0
                && !(NextTimer(out _) is DateTime due && due <= DateTime.UtcNow);
        }

        private bool WaitLocked(DateTime deadline)
        {
            DateTime now = DateTime.UtcNow;
            if (now >= deadline)
            {
                return false;
            }

            DateTime wake = deadline;
            if (NextTimer(out _) is DateTime due && due < wake)
            {
                wake = due;
            }

            TimeSpan wait = wake - now;
            Monitor.Wait(_lock, wait > TimeSpan.FromMinutes(1) ? TimeSpan.FromMinutes(1) : (wait < TimeSpan.Zero ? TimeSpan.Zero : wait));
            return true;
        }

        private DateTime? NextTimer(out int index)
        {
            index = -1;
            for (int i = 0; i < _timers.Count; i++)
            {
                if (index < 0 || _timers[i].Due < _timers[index].Due
                    || (_timers[i].Due == _timers[index].Due && _timers[i].Seq < _timers[index].Seq))
                {
                    index = i;
                }
            }

            return index < 0 ? (DateTime?)null : _timers[index].Due;
        }

        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }

                using (var done = new ManualResetEventSlim())
                {
                    _looper.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>Saved activity state.</summary>
    public class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        Q = 29
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at Q (API 29); on Android this reports the device's own API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }
}
