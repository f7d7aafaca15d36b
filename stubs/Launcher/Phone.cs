// Stand-in for the phone the app runs on: the Android system's part of a start (settings, the
// activity marked MainLauncher = true created and OnCreate called, the UI thread run), the finger
// (typed commands) and, through Screen, the display. Used by Program (standard input) and by tests.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Diagnostics.Metrics;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.OS;
using Xamarin.Forms;
using Activity = Android.App.Activity;
using Platform = Xamarin.Forms.Platform.Android.Platform;

namespace Launcher
{
    public class Phone : IDisposable
    {
        public const string Help =
@"Commands (one a line; <target> is a row number, an x:Name or shown text, exact or a part of it):
  tap <target>               tap a button, control, list row, toolbar item, tab, marker or alert button
  type <target> = <text>     type into an entry, editor or search bar (target: name, placeholder or label before it)
  pick <target> = <item>     choose an item in a picker
  toggle <target> [= on|off] flip a switch or check box
  date <target> = yyyy-MM-dd set a date picker
  refresh [<list>]           pull a list down to refresh it
  scroll [<list>]            scroll a list to its end (loads more)
  menu                       open or close the side menu
  back                       the back button (also closes an alert or the menu)
  answer <button>            press a button of the open alert or action sheet
  marker <n|title>           tap a map marker
  network off|on             lose or regain the network
  sleep | resume             send the app to the background and bring it back
  wait <text>                wait until the screen shows the text (60 s at most)
  show                       print the screen again
  help                       this text
  quit                       close the app
Settings: --server URL (API at URL/api, token at URL/connect/token; default http://127.0.0.1:5080),
  --api URL, --login URL, --data FOLDER (saved properties); or JALDEVIA_SERVER, JALDEVIA_API,
  JALDEVIA_LOGIN, JALDEVIA_DATA_DIR; --log FILE (the app's console output, default in the temp folder).";

        public string ApiAddress, LoginAddress, DataFolder;
        public bool Finished { get; private set; }

        Looper ui;
        Thread thread;
        readonly CancellationTokenSource stop = new CancellationTokenSource();
        Activity activity;
        MeterListener meter;
        readonly List<string> notes = new List<string>();
        long ownWork;
        volatile bool closing;

        public Phone(params string[] args)
        {
            string Setting(string name, string env)
            {
                var i = Array.IndexOf(args, "--" + name);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(env);
            }
            var server = (Setting("server", "JALDEVIA_SERVER") ?? "http://127.0.0.1:5080").TrimEnd('/');
            ApiAddress = Setting("api", "JALDEVIA_API") ?? server + "/api";
            LoginAddress = Setting("login", "JALDEVIA_LOGIN") ?? server + "/connect/token";
            DataFolder = Setting("data", "JALDEVIA_DATA_DIR");
        }

        /// <summary>Starts the app as Android does and returns its first screen.</summary>
        public string Start()
        {
            // The app must talk to the addresses given, never to the real hosts.
            Common.Constants.LIVE_API_ADDRESS = Common.Constants.STAGING_API_ADDRESS = ApiAddress;
            Common.Constants.LIVE_LOGIN_ADDRESS = Common.Constants.STAGING_LOGIN_ADDRESS = LoginAddress;
            if (DataFolder != null)
                Xamarin.Forms.Forms.PropertiesFolder = DataFolder;

            // The APK holds every assembly of the app; XAML support (its resource loader) is one no code names.
            GC.KeepAlive(typeof(Xamarin.Forms.Xaml.Extensions).Assembly);
            // The activity the app's manifest marks as the launcher's, among the app's Android assemblies.
            var type = System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Phone).Assembly).Assemblies
                .Concat(new[] { typeof(JaldeVia.Test.Droid.MainActivity).Assembly }).Distinct()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == typeof(Activity).Assembly.GetName().Name))
                .SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .First(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttributes(typeof(Android.App.ActivityAttribute), false).Cast<Android.App.ActivityAttribute>().Any(a => a.MainLauncher));

            var started = new ManualResetEventSlim();
            thread = new Thread(() =>
            {
                ui = Looper.MainLooper;
                ui.Prepare();
                ui.UnhandledException += e => Note("app crashed: " + e);
                started.Set();
                try
                {
                    ui.Run(stop.Token);
                }
                catch (OperationCanceledException)
                {
                }
            }) { IsBackground = true, Name = "main" };
            thread.Start();
            started.Wait();
            CountRequests();
            Android.Widget.Toast.Showing += toast => Note("toast: " + toast.Text);
            Xamarin.Essentials.Platform.HandOff = request => Note(request);
            try
            {
                OnUi(() =>
                {
                    activity = (Activity)Activator.CreateInstance(type);
                    activity.Finishing += (sender, e) => closing = true;
                    activity.PerformCreate(null);
                    return 0;
                });
            }
            catch (Exception e)
            {
                // The app stopped while starting, as a phone would say.
                Note("app crashed: " + e);
                Dispose();
                return WithNotes("(the app has stopped)\n");
            }
            return Show();
        }

        /// <summary>Requests in flight keep the device busy: http.client.active_requests moves the loop's counter.</summary>
        void CountRequests()
        {
            meter = new MeterListener();
            meter.InstrumentPublished = (instrument, listener) =>
            {
                if (instrument.Meter.Name == "System.Net.Http" && instrument.Name == "http.client.active_requests")
                    listener.EnableMeasurementEvents(instrument);
            };
            meter.SetMeasurementEventCallback<long>((instrument, value, tags, state) =>
            {
                for (; value > 0; value--)
                    ui.BeginRequest();
                for (; value < 0; value++)
                    ui.EndRequest();
            });
            meter.Start();
        }

        void Note(string line)
        {
            lock (notes)
                notes.Add(line);
        }

        T OnUi<T>(Func<T> work)
        {
            if (ui.IsCurrentThread)
                return work();
            var done = new ManualResetEventSlim();
            T result = default;
            ExceptionDispatchInfo error = null;
            Interlocked.Increment(ref ownWork);
            ui.Post(() =>
            {
                try
                {
                    result = work();
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
                finally
                {
                    done.Set();
                }
            });
            // The stub waits 60 s before it gives up, while Android already reports an app as not
            // responding when an input event goes unhandled for about 5 s.
            if (!done.Wait(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("the app does not respond (UI thread busy for 60 s)");
            error?.Throw();
            return result;
        }

        /// <summary>
        /// Waits until the app is idle — nothing queued on the UI thread, no request in flight — and
        /// the screen stays the same, then returns it with what happened meanwhile (toasts, hand-overs).
        /// A screen counts as settled when nothing ran for a moment, or, while the app keeps polling
        /// in the background, when it has not changed for longer than its short waits last.
        /// </summary>
        public string Show() => Settle(null, TimeSpan.FromSeconds(60));

        string Settle(string waitFor, TimeSpan limit)
        {
            var clock = Stopwatch.StartNew();
            string last = null;
            var since = TimeSpan.Zero;
            var workAt = TimeSpan.Zero;
            long lastWork = -1;
            while (true)
            {
                if (!ui.IsIdle)
                {
                    Thread.Sleep(5);
                    if (clock.Elapsed < limit)
                        continue;
                }
                var screen = OnUi(() => Screen.Take().ToString());
                var work = ui.WorkDone - Interlocked.Read(ref ownWork);
                var now = clock.Elapsed;
                if (work != lastWork)
                {
                    lastWork = work;
                    workAt = now;
                }
                if (screen != last)
                {
                    last = screen;
                    since = now;
                }
                else if (waitFor == null || (screen + Notes()).IndexOf(waitFor, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    var quiet = TimeSpan.FromMilliseconds(300);
                    if (now - since >= quiet && now - workAt >= quiet || now - since >= TimeSpan.FromSeconds(2))
                        return WithNotes(screen);
                }
                if (now >= limit)
                    return WithNotes(screen + (waitFor != null ? "(not shown within " + limit.TotalSeconds + " s: " + waitFor + ")\n" : "(still busy)\n"));
                Thread.Sleep(20);
            }
        }

        string Notes()
        {
            lock (notes)
                return string.Join("\n", notes);
        }

        string WithNotes(string screen)
        {
            lock (notes)
            {
                if (notes.Count == 0)
                    return screen;
                screen += string.Join("\n", notes) + "\n";
                notes.Clear();
                return screen;
            }
        }

        /// <summary>Runs one typed command and returns the screen after it.</summary>
        public string Do(string line)
        {
            if (Finished)
                return "(the app is closed)\n";
            line = (line ?? "").Trim();
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "":
                case "show":
                    return Show();
                case "help":
                    return Help + "\n";
                case "wait":
                    return Settle(rest, TimeSpan.FromSeconds(60));
                case "quit":
                    Quit();
                    return "(app closed)\n";
            }
            string message;
            try
            {
                message = OnUi(() => Execute(verb, rest));
            }
            catch (Exception e)
            {
                message = "! " + e.Message;
            }
            var screen = Show();
            // Dispose marks the phone Finished, so every later command answers "(the app is
            // closed)". On Android, finishing the activity leaves the process alive, and the
            // launcher can start the activity again.
            if (closing)
            {
                // The app finished its activity (e.g. back on the main menu): the phone shows the home screen.
                Dispose();
                screen = WithNotes("(the app has closed)\n");
            }
            return message != null ? message + "\n" + screen : screen;
        }

        /// <summary>Leaves the app (its activity pauses, so it sleeps) and ends its process.</summary>
        public void Quit()
        {
            if (Finished)
                return;
            try
            {
                OnUi(() =>
                {
                    activity.PerformPause();
                    return 0;
                });
                Show();
            }
            finally
            {
                Dispose();
            }
        }

        public void Dispose()
        {
            Finished = true;
            meter?.Dispose();
            stop.Cancel();
        }

        string Execute(string verb, string rest)
        {
            var screen = Screen.Take();
            string target = rest, value = null;
            var eq = rest.IndexOf('=');
            if (eq >= 0)
            {
                target = rest.Substring(0, eq).Trim();
                value = rest.Substring(eq + 1).Trim();
            }
            var dialog = Platform.OpenDialogs.LastOrDefault();
            switch (verb)
            {
                case "tap":
                case "answer":
                    Tap(Find(screen, target, s => CanTap(s) && (dialog == null || s.Tap != null), true) ?? Find(screen, target, s => dialog == null || s.Tap != null));
                    return null;
                case "type":
                    var input = Find(screen, target, s => s.Element is InputView || s.Element is SearchBar);
                    // The whole text replaces the old one in a single assignment, with no focus
                    // and no keystrokes. On a phone, the text changes one character at a time as
                    // it is typed.
                    if (input.Element is SearchBar bar)
                        bar.Text = value ?? "";
                    else
                        ((InputView)input.Element).Text = value ?? "";
                    return null;
                case "pick":
                    var picker = (Picker)Find(screen, target, s => s.Element is Picker).Element;
                    var index = picker.Items.IndexOf(picker.Items.FirstOrDefault(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase))
                                                     ?? picker.Items.FirstOrDefault(i => i.IndexOf(value ?? "", StringComparison.OrdinalIgnoreCase) >= 0));
                    if (index < 0)
                        throw new InvalidOperationException("the picker has no item " + value);
                    picker.SelectedIndex = index;
                    return null;
                case "toggle":
                    var control = Find(screen, target, s => s.Element is Switch || s.Element is CheckBox).Element;
                    bool? on = value == null ? (bool?)null : value.Equals("on", StringComparison.OrdinalIgnoreCase) || value.Equals("true", StringComparison.OrdinalIgnoreCase);
                    if (control is Switch sw)
                        sw.IsToggled = on ?? !sw.IsToggled;
                    else
                        ((CheckBox)control).IsChecked = on ?? !((CheckBox)control).IsChecked;
                    return null;
                case "date":
                    var date = (DatePicker)Find(screen, target, s => s.Element is DatePicker).Element;
                    date.Date = DateTime.ParseExact(value ?? "", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    return null;
                case "refresh":
                    var list = (ListView)Find(screen, target, s => s.Element is ListView l && l.IsPullToRefreshEnabled).Element;
                    list.BeginRefresh();
                    return null;
                case "scroll":
                    var scrolled = (ListView)Find(screen, target, s => s.Element is ListView).Element;
                    Screen.Appear(scrolled, ((ITemplatedItemsView<Cell>)scrolled).TemplatedItems.Count);
                    return null;
                case "marker":
                    Tap(Find(screen, target.StartsWith("marker") ? target : int.TryParse(target, out _) ? "marker " + target : target, s => s.Name?.StartsWith("marker ") == true));
                    return null;
                case "menu":
                    if (screen.Menu == null)
                        throw new InvalidOperationException("this screen has no menu");
                    screen.Menu.IsPresented = !screen.Menu.IsPresented;
                    return null;
                case "back":
                    if (dialog != null)
                        dialog.Answer(dialog.Cancel ?? dialog.Accept);
                    else if (screen.Menu != null && screen.Menu.IsPresented)
                        screen.Menu.IsPresented = false;
                    else
                        activity.PerformBackPressed();
                    return null;
                case "network":
                    Plugin.Connectivity.CrossConnectivity.Current.SetConnected(rest.Equals("on", StringComparison.OrdinalIgnoreCase));
                    return null;
                case "sleep":
                    activity.PerformPause();
                    return null;
                case "resume":
                    activity.PerformResume();
                    return null;
            }
            throw new InvalidOperationException("unknown command " + verb + " (type help)");
        }

        /// <summary>The first spot the target names exactly, else the first whose text contains it.</summary>
        static Spot Find(Screen screen, string target, Func<Spot, bool> fits, bool orNull = false)
        {
            var candidates = screen.Spots.Where(s => fits(s)).ToList();
            // A number names a list row first; within it, the first control that fits.
            var row = int.TryParse(target, out var n) ? candidates.FirstOrDefault(s => s.Row == n && s.IsRow) ?? candidates.FirstOrDefault(s => s.Row == n) : null;
            var found = string.IsNullOrEmpty(target) ? candidates.FirstOrDefault()
                : row ?? candidates.FirstOrDefault(s => s.Matches(target, true)) ?? candidates.FirstOrDefault(s => s.Matches(target, false));
            if (found != null || orNull)
                return found;
            throw new InvalidOperationException(screen.Dialog != null ? "an alert is open: answer it first" : "no " + (target.Length > 0 ? target : "such control") + " on the screen");
        }

        /// <summary>Whether a finger on it does something.</summary>
        static bool CanTap(Spot spot)
        {
            if (spot.Tap != null || spot.Cell != null && spot.List != null)
                return true;
            for (var e = spot.Element; e != null && !(e is Page); e = e.Parent)
                if (e is Button || e is ImageButton || e is Switch || e is CheckBox || e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()
                    || e.Parent is SelectableItemsView items && items.SelectionMode != SelectionMode.None)
                    return true;
            return false;
        }

        /// <summary>What a finger on it does: the nearest button, gesture, switch or list row.</summary>
        static void Tap(Spot spot)
        {
            if (spot.Tap != null)
            {
                spot.Tap();
                return;
            }
            for (var e = spot.Element; e != null && !(e is Page); e = e.Parent)
            {
                // A real phone silently ignores a tap on a disabled control. The stub throws
                // instead, and Do shows that as a "!" line above the screen.
                if (e is VisualElement v && !v.IsEnabled)
                    throw new InvalidOperationException("it is disabled");
                switch (e)
                {
                    case Button b:
                        b.SendClicked();
                        return;
                    case ImageButton ib:
                        ib.SendClicked();
                        return;
                    case Switch sw:
                        sw.IsToggled = !sw.IsToggled;
                        return;
                    case CheckBox cb:
                        cb.IsChecked = !cb.IsChecked;
                        return;
                    case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                        foreach (var g in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                            g.SendTapped(view);
                        return;
                    case Cell cell when spot.List != null:
                        var cells = ((ITemplatedItemsView<Cell>)spot.List).TemplatedItems;
                        spot.List.NotifyRowTapped(cells.IndexOf(cell), cell);
                        return;
                }
                if (e == spot.Cell && spot.List != null)
                {
                    var cells = ((ITemplatedItemsView<Cell>)spot.List).TemplatedItems;
                    spot.List.NotifyRowTapped(cells.IndexOf(spot.Cell), spot.Cell);
                    return;
                }
            }
            if (spot.Element?.Parent is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
            {
                selectable.SelectedItem = spot.Element.BindingContext;
                return;
            }
            if (spot.Cell != null && spot.List != null)
            {
                var cells = ((ITemplatedItemsView<Cell>)spot.List).TemplatedItems;
                spot.List.NotifyRowTapped(cells.IndexOf(spot.Cell), spot.Cell);
                return;
            }
            // On a phone, a tap where nothing reacts simply does nothing. Here it becomes an error
            // message.
            throw new InvalidOperationException("nothing happens on a tap there");
        }
    }
}
