// Stand-in for Xamarin.Forms' Android platform registration (Xamarin.Forms.Forms.Init with its
// platform services, system styles, Application.Properties store and ExportRendererAttribute).
// Init sets Device.PlatformServices (UI work goes to Android.OS.Looper.MainLooper), registers the
// renderers and [assembly: Dependency] classes of the loaded assemblies through the Registrar,
// and keeps Application.Properties in a file under PropertiesFolder, so a restart finds them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Looper = global::Android.OS.Looper;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        /// <summary>Folder of the Application.Properties file (a setting; set before Init).</summary>
        public static string PropertiesFolder { get; set; } =
            Environment.GetEnvironmentVariable("ANDROID_STANDIN_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "android-standin");

        public static global::Android.Content.Context Context { get; private set; }

        /// <summary>Addresses handed to Device.OpenUri (another app would open them).</summary>
        public static List<Uri> OpenedUris { get; } = new List<Uri>();

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
            var metrics = activity.Resources.DisplayMetrics;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo(metrics);
            // The idiom is always Phone here, unlike Xamarin.Forms, which picks Tablet when the
            // smallest screen width reaches 600 dp.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, PropertiesDeserializer>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        private sealed class AndroidDeviceInfo : DeviceInfo
        {
            private readonly global::Android.Util.DisplayMetrics _metrics;

            public AndroidDeviceInfo(global::Android.Util.DisplayMetrics metrics)
            {
                _metrics = metrics;
                // Orientation stays Portrait, because nothing here reports rotations as
                // Xamarin.Forms does.
                CurrentOrientation = DeviceOrientation.Portrait;
            }

            public override Size PixelScreenSize => new Size(_metrics.WidthPixels, _metrics.HeightPixels);

            public override Size ScaledScreenSize => new Size(_metrics.WidthPixels / _metrics.Density, _metrics.HeightPixels / _metrics.Density);

            public override double ScalingFactor => _metrics.Density;
        }

        private sealed class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

            /// <summary>
            /// This is always Light, unlike Xamarin.Forms, which follows the system's night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);

            public Ticker CreateTicker() => new LooperTicker();

            /// <summary>The app's assemblies, as packed in its APK: the activity's assembly and all it references, loaded.</summary>
            public Assembly[] GetAssemblies()
            {
                var pending = new Stack<Assembly>(new[] { Context?.GetType().Assembly ?? typeof(Forms).Assembly });
                var seen = new HashSet<string>();
                while (pending.Count > 0)
                {
                    Assembly assembly = pending.Pop();
                    foreach (AssemblyName reference in assembly.GetReferencedAssemblies().Where(r => seen.Add(r.Name) && !IsFramework(r.Name)))
                    {
                        try
                        {
                            pending.Push(Assembly.Load(reference));
                        }
                        catch (Exception e) when (e is FileNotFoundException || e is FileLoadException || e is BadImageFormatException)
                        {
                        }
                    }
                }

                // Only this app's load contexts (a host may run several starts side by side).
                var contexts = new[] { Context?.GetType().Assembly, typeof(Forms).Assembly, typeof(Element).Assembly }
                    .Where(a => a != null).Select(System.Runtime.Loader.AssemblyLoadContext.GetLoadContext).Distinct().ToList();
                return contexts.SelectMany(c => c.Assemblies).Where(a => !a.IsDynamic).Distinct().ToArray();
            }

            private static bool IsFramework(string name) =>
                name == "netstandard" || name == "mscorlib" || name.StartsWith("System") || name.StartsWith("Microsoft.");

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) =>
                string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

            /// <summary>Android's text sizes in sp.</summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Caption: return 12;
                    default: return 14;
                }
            }

            /// <summary>
            /// Every name gives Color.Default here, unlike Xamarin.Forms, which resolves Android's
            /// named system colors.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var client = new HttpClient())
                {
                    var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                    response.EnsureSuccessStatusCode();
                    var memory = new MemoryStream(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
                    return memory;
                }
            }

            /// <summary>
            /// This throws here, whereas Xamarin.Forms returns an isolated storage store.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on this stand-in");

            /// <summary>
            /// The URI is only recorded in OpenedUris; no intent is started as in Xamarin.Forms.
            /// </summary>
            public void OpenUriAction(Uri uri)
            {
                lock (OpenedUris)
                {
                    OpenedUris.Add(uri);
                }
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                void Tick()
                {
                    if (callback())
                    {
                        Looper.MainLooper.PostDelayed(Tick, interval);
                    }
                }

                Looper.MainLooper.PostDelayed(Tick, interval);
            }

            public void QuitApplication() => (Context as global::Android.App.Activity)?.Finish();

            /// <summary>Nothing is drawn, so native views measure their text: 0.55 em per character, one line 1.5 em high.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // This stub estimates size from text alone instead of measuring native views. For
                // example, 10 characters at 14 give 77 wide; with a 50 constraint that is 2 lines,
                // 42 high, 50 wide.
                string text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? (view as Entry)?.Placeholder ?? "";
                double fontSize = (view as Label)?.FontSize ?? (view as Button)?.FontSize ?? 14;
                double width = Math.Max(24, text.Length * fontSize * 0.55);
                double lines = double.IsInfinity(widthConstraint) || widthConstraint <= 0 ? 1 : Math.Max(1, Math.Ceiling(width / widthConstraint));
                var size = new Size(double.IsInfinity(widthConstraint) ? width : Math.Min(width, widthConstraint), Math.Max(24, lines * fontSize * 1.5));
                return new SizeRequest(size, size);
            }
        }

        /// <summary>Animation frames run on the UI loop, 16 ms of animation time per frame.</summary>
        private sealed class LooperTicker : Ticker
        {
            private bool _enabled;

            protected override void EnableTimer()
            {
                _enabled = true;
                Looper.MainLooper.Post(Frame);
            }

            protected override void DisableTimer() => _enabled = false;

            private void Frame()
            {
                if (_enabled)
                {
                    // Each frame reports a fixed 16 ms whatever time has passed, unlike
                    // Xamarin.Forms, whose ticker reports elapsed time.
                    SendSignals(16);
                    if (_enabled)
                    {
                        Looper.MainLooper.Post(Frame);
                    }
                }
            }
        }

        private sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                var resources = new ResourceDictionary();
                resources[Device.Styles.TitleStyleKey] = TextStyle(22);
                resources[Device.Styles.SubtitleStyleKey] = TextStyle(16);
                resources[Device.Styles.BodyStyleKey] = TextStyle(14);
                resources[Device.Styles.CaptionStyleKey] = TextStyle(12);
                resources[Device.Styles.ListItemTextStyleKey] = TextStyle(16);
                resources[Device.Styles.ListItemDetailTextStyleKey] = TextStyle(14);
                return resources;
            }

            private static Style TextStyle(double fontSize) =>
                new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } } };
        }

        /// <summary>Application.Properties in PropertiesFolder/PropertyStore.forms (a DataContract dictionary).</summary>
        private sealed class PropertiesDeserializer : IDeserializer
        {
            private const string FileName = "PropertyStore.forms";

            /// <summary>
            /// The properties live in a plain file under PropertiesFolder rather than in isolated
            /// storage as in Xamarin.Forms. A missing or unreadable file gives null.
            /// </summary>
            private static string FilePath => Path.Combine(PropertiesFolder, FileName);

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                IDictionary<string, object> result = null;
                if (File.Exists(FilePath))
                {
                    try
                    {
                        using (var stream = File.OpenRead(FilePath))
                        {
                            result = (IDictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>)).ReadObject(stream);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Could not deserialize properties: " + e.Message);
                    }
                }

                return Task.FromResult(result);
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                Directory.CreateDirectory(PropertiesFolder);
                string temp = FilePath + ".tmp";
                using (var stream = File.Create(temp))
                {
                    new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(stream, new Dictionary<string, object>(properties));
                }

                File.Move(temp, FilePath, true);
                return Task.CompletedTask;
            }
        }
    }
}
