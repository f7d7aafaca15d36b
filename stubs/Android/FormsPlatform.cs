// Stand-in for Xamarin.Forms.Platform.Android: FormsAppCompatActivity, the platform that "shows"
// the application's pages, the renderer base classes, ElementChangedEventArgs and ColorExtensions.
// Nothing is drawn. After every change of the page tree the platform (on the UI loop) lays the
// shown pages out on the screen, creates a renderer for each element in the shown tree whose type
// has one registered (disposing those whose element left it), sends Appearing/Disappearing to the
// pages in view, and keeps the open alerts for the device to answer.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms.Internals;
using AView = global::Android.Views.View;
using Looper = global::Android.OS.Looper;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            int Channel(double value) => (int)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
            return new global::Android.Graphics.Color(Channel(self.R), Channel(self.G), Channel(self.B), Channel(self.A));
        }
    }

    public interface IVisualElementRenderer : IDisposable
    {
        VisualElement Element { get; }

        AView View { get; }

        void SetElement(VisualElement element);
    }

    public class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        public VisualElementRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        /// <summary>
        /// SetElement here only moves the PropertyChanged handler and raises OnElementChanged.
        /// There is no packager or tracker that builds child renderers or follows the element's
        /// bounds, as Xamarin.Forms has.
        /// </summary>
        public void SetElement(TElement element)
        {
            TElement oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            }

            Element = element;
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChanged;
            }

            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.PropertyChanged -= OnElementPropertyChanged;
            }

            base.Dispose(disposing);
        }
    }

    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        public ViewRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected virtual TNativeView CreateNativeControl() => default(TNativeView);

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            Control?.Layout(0, 0, r - l, b - t);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Control?.Dispose();
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>An alert or action sheet the app opened; the device answers it with a button's text.</summary>
    public sealed class Dialog
    {
        private readonly AlertArguments _alert;
        private readonly ActionSheetArguments _sheet;

        internal Dialog(AlertArguments alert)
        {
            _alert = alert;
            Title = alert.Title;
            Message = alert.Message;
            Accept = alert.Accept;
            Cancel = alert.Cancel;
            Buttons = new string[0];
        }

        internal Dialog(ActionSheetArguments sheet)
        {
            _sheet = sheet;
            Title = sheet.Title;
            Cancel = sheet.Cancel;
            Destruction = sheet.Destruction;
            Buttons = sheet.Buttons?.ToList() ?? new List<string>();
        }

        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        public string Destruction { get; }
        public IReadOnlyList<string> Buttons { get; }

        /// <summary>Closes the dialog with the given button (on the UI thread).</summary>
        public void Answer(string button)
        {
            Platform.Close(this);
            if (_alert != null)
            {
                _alert.SetResult(button != null && button == Accept);
            }
            else
            {
                _sheet.SetResult(button);
            }
        }
    }

    public class Platform
    {
        private static readonly Dictionary<VisualElement, IVisualElementRenderer> Renderers = new Dictionary<VisualElement, IVisualElementRenderer>();
        private static readonly List<Dialog> Dialogs = new List<Dialog>();
        private static Platform _current;

        private readonly global::Android.Content.Context _context;
        private readonly Application _application;
        private readonly HashSet<Page> _appeared = new HashSet<Page>();
        private readonly HashSet<Element> _watched = new HashSet<Element>();
        private bool _refreshPending;

        internal Platform(global::Android.Content.Context context, Application application)
        {
            _current?.Detach();
            _current = this;
            _context = context;
            _application = application;
            application.PropertyChanged += OnTreeChanged;
            application.DescendantAdded += OnTreeChanged;
            application.DescendantRemoved += OnTreeChanged;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => Open(new Dialog(args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => Open(new Dialog(args)));
            ScheduleRefresh();
        }

        public static IReadOnlyList<Dialog> OpenDialogs
        {
            get { lock (Dialogs) { return Dialogs.ToList(); } }
        }

        /// <summary>Pages pushed modally, the top one last.</summary>
        public static IReadOnlyList<Page> ModalStack => Application.Current?.NavigationProxy.ModalStack ?? new List<Page>();

        /// <summary>
        /// Renderers come from a dictionary that only Refresh fills, so an element outside the
        /// shown tree gives null.
        /// </summary>
        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            lock (Renderers)
            {
                return element != null && Renderers.TryGetValue(element, out IVisualElementRenderer renderer) ? renderer : null;
            }
        }

        /// <summary>The pages in view, outermost first: the main page and the current page of each container.</summary>
        public static IReadOnlyList<Page> PagesInView()
        {
            var pages = new List<Page>();
            for (Page page = ModalStack.LastOrDefault() ?? Application.Current?.MainPage; page != null; page = Inner(page))
            {
                pages.Add(page);
            }

            return pages;
        }

        internal bool SendBackButtonPressed() => _application.MainPage?.SendBackButtonPressed() ?? false;

        internal static void Close(Dialog dialog)
        {
            lock (Dialogs)
            {
                Dialogs.Remove(dialog);
            }
        }

        private static void Open(Dialog dialog)
        {
            lock (Dialogs)
            {
                Dialogs.Add(dialog);
            }
        }

        private static Page Inner(Page page)
        {
            switch (page)
            {
                case FlyoutPage flyout:
                    return flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                case IPageContainer<Page> container:
                    return container.CurrentPage;
                default:
                    return null;
            }
        }

        private void Detach()
        {
            _application.PropertyChanged -= OnTreeChanged;
            _application.DescendantAdded -= OnTreeChanged;
            _application.DescendantRemoved -= OnTreeChanged;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        }

        private void OnTreeChanged(object sender, EventArgs e)
        {
            if (e is PropertyChangedEventArgs p && sender is VisualElement
                && p.PropertyName != "CurrentPage" && p.PropertyName != "Detail" && p.PropertyName != "IsPresented"
                && p.PropertyName != "MainPage" && p.PropertyName != "Flyout" && p.PropertyName != "IsVisible")
            {
                return;
            }

            ScheduleRefresh();
        }

        private void ScheduleRefresh()
        {
            if (_refreshPending)
            {
                return;
            }

            _refreshPending = true;
            Looper.MainLooper.Post(Refresh);
        }

        /// <summary>
        /// Nothing native is created or measured. Pages are laid out in device-independent units:
        /// 1080 / 2.625 by 2160 / 2.625 pixels gives about 411.4 by 822.9. Renderers are created
        /// only for elements whose registered handler implements IVisualElementRenderer. Each
        /// renderer gets one posted layout pass, sized in pixels from the element's bounds, or the
        /// full screen while those bounds are still zero.
        /// </summary>
        private void Refresh()
        {
            _refreshPending = false;
            if (_current != this)
            {
                return;
            }

            Page main = _application.MainPage;
            var shown = new List<VisualElement>();
            Collect(main, shown);
            foreach (Page modal in ModalStack)
            {
                Collect(modal, shown);
            }

            // Once backed by the platform, every shown page takes the screen's size, less the action bar (56 units) a navigation page shows.
            var metrics = _context.Resources.DisplayMetrics;
            var screen = new Rectangle(0, 0, metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);
            foreach (Page page in shown.OfType<Page>())
            {
                if (page is NavigationPage navigation && navigation.CurrentPage != null)
                {
                    // The 56-unit action bar is assumed here rather than measured from a toolbar.
                    navigation.ContainerArea = NavigationPage.GetHasNavigationBar(navigation.CurrentPage) ? new Rectangle(0, 56, screen.Width, screen.Height - 56) : screen;
                }
                else if (page is FlyoutPage flyout)
                {
                    flyout.FlyoutBounds = flyout.DetailBounds = screen;
                }
            }

            foreach (Page page in new[] { main }.Concat(ModalStack).Where(p => p != null))
            {
                if (page.Bounds != screen)
                {
                    page.Layout(screen);
                }
                else
                {
                    page.ForceLayout();
                }
            }

            var created = new List<IVisualElementRenderer>();
            lock (Renderers)
            {
                foreach (VisualElement gone in Renderers.Keys.Where(k => !shown.Contains(k)).ToList())
                {
                    IVisualElementRenderer renderer = Renderers[gone];
                    Renderers.Remove(gone);
                    renderer.Dispose();
                }
            }

            foreach (VisualElement element in shown)
            {
                if (GetRenderer(element) != null)
                {
                    continue;
                }

                Type rendererType = Registrar.Registered.GetHandlerType(element.GetType());
                if (rendererType == null || !typeof(IVisualElementRenderer).IsAssignableFrom(rendererType))
                {
                    continue;
                }

                var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType, _context);
                lock (Renderers)
                {
                    Renderers[element] = renderer;
                }

                renderer.SetElement(element);
                created.Add(renderer);
            }

            foreach (IVisualElementRenderer renderer in created)
            {
                var density = _context.Resources.DisplayMetrics.Density;
                Rectangle bounds = renderer.Element.Bounds;
                int width = bounds.Width > 0 ? (int)(bounds.Width * density) : _context.Resources.DisplayMetrics.WidthPixels;
                int height = bounds.Height > 0 ? (int)(bounds.Height * density) : _context.Resources.DisplayMetrics.HeightPixels;
                Looper.MainLooper.Post(() => renderer.View.Layout(0, 0, width, height));
            }

            UpdateAppearing();
        }

        /// <summary>The shown tree: every page a container holds (pushed, tabs, flyout and detail) and their visible content.</summary>
        private void Collect(Element element, List<VisualElement> shown)
        {
            if (element == null || (element is VisualElement ve && !ve.IsVisible))
            {
                return;
            }

            if (element is VisualElement visual)
            {
                // A shown element is backed by the platform: it measures, and a page's alerts go out.
                visual.IsPlatformEnabled = true;
                shown.Add(visual);
            }

            if (element is Page && _watched.Add(element))
            {
                element.PropertyChanged += OnTreeChanged;
            }

            IEnumerable<Element> children = element is NavigationPage navigation
                ? navigation.Navigation.NavigationStack
                : ((IElementController)element).LogicalChildren;
            foreach (Element child in children.ToList())
            {
                Collect(child, shown);
            }
        }

        private void UpdateAppearing()
        {
            var inView = new HashSet<Page>(PagesInView());
            foreach (Page page in _appeared.Where(p => !inView.Contains(p)).ToList())
            {
                _appeared.Remove(page);
                ((IPageController)page).SendDisappearing();
            }

            foreach (Page page in inView.Where(p => !_appeared.Contains(p)))
            {
                _appeared.Add(page);
                ((IPageController)page).SendAppearing();
            }
        }
    }

    public class FormsAppCompatActivity : global::AndroidX.AppCompat.App.AppCompatActivity
    {
        private Application _application;
        private Platform _platform;
        private bool _started;
        private bool _paused;

        /// <summary>
        /// These are stored but never read, unlike Xamarin.Forms, which inflates the tab and
        /// toolbar layouts from them.
        /// </summary>
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        /// <summary>
        /// No content view, toolbar or tabs are set up here, unlike Xamarin.Forms.
        /// </summary>
        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected void LoadApplication(Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            Application.Current = application;
            _platform = new Platform(this, application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!_started && _application != null)
            {
                _started = true;
                _application.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_paused)
            {
                _paused = false;
                _application?.SendResume();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (!_paused)
            {
                _paused = true;
                _application?.SendSleep();
            }
        }

        /// <summary>The pages handle back first (a navigation page pops); otherwise the activity closes.</summary>
        public override void OnBackPressed()
        {
            if (_platform != null && _platform.SendBackButtonPressed())
            {
                return;
            }

            base.OnBackPressed();
        }
    }
}

namespace Xamarin.Forms.Maps.Android
{
    using global::Android.Gms.Maps;
    using Xamarin.Forms.Platform.Android;

    /// <summary>Stand-in for the stock map renderer: a MapView whose map it asks for; OnMapReady runs once the map answers.</summary>
    public class MapRenderer : ViewRenderer<Map, MapView>, IOnMapReadyCallback
    {
        protected GoogleMap NativeMap;

        /// <summary>The native map once it is ready (for the device's screen).</summary>
        public GoogleMap Map => NativeMap;

        public MapRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        public static global::Android.OS.Bundle Bundle { get; set; }

        protected override MapView CreateNativeControl() => new MapView(Context);

        /// <summary>
        /// This renderer only creates the MapView, passes it the static Bundle and resumes it, then
        /// asks for the map. Pins, visible region and map type are not synced, unlike the
        /// Xamarin.Forms.Maps renderer.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    MapView mapView = CreateNativeControl();
                    mapView.OnCreate(Bundle);
                    mapView.OnResume();
                    SetNativeControl(mapView);
                }

                Control.GetMapAsync(this);
            }
        }

        void IOnMapReadyCallback.OnMapReady(GoogleMap map)
        {
            NativeMap = map;
            OnMapReady(map);
        }

        protected virtual void OnMapReady(GoogleMap map)
        {
        }
    }
}
