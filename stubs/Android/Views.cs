// Stand-in for Android.Views (View, ViewGroup, Window, flags) and Android.Widget (LinearLayout,
// TextView, Toast). Nothing is drawn: a view keeps its children, texts and size, and Describe()
// gives its text for the device's screen.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        Left = 3,
        Right = 5
    }

    [Flags]
    public enum WindowManagerFlags
    {
        TranslucentStatus = 0x04000000,
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000)
    }

    public class WindowManagerLayoutParams : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; set; }
    }

    public class Window : Java.Lang.Object
    {
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

        public Color StatusBarColor { get; private set; }

        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;

        public void SetStatusBarColor(Color color) => StatusBarColor = color;
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public void Layout(int l, int t, int r, int b)
        {
            // Android also counts a move without a resize as a change; here changed is true only
            // when width or height differs, so moving a view gives false.
            bool changed = r - l != Width || b - t != Height;
            Width = r - l;
            Height = b - t;
            OnLayout(changed, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }

        /// <summary>Text lines of this view and its children, as the screen would show them.</summary>
        public virtual IEnumerable<string> Describe() => Enumerable.Empty<string>();
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public IReadOnlyList<View> Children => _children;

        /// <summary>
        /// Android throws when the child already has a parent; this stub adds it anyway, so one
        /// view can appear twice or under two parents.
        /// </summary>
        public virtual void AddView(View child) => _children.Add(child);

        public override IEnumerable<string> Describe() => _children.SelectMany(c => c.Describe());

        public class LayoutParams : Java.Lang.Object
        {
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public Orientation Orientation { get; set; }

        public GravityFlags Gravity { get; private set; }

        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        /// <summary>A horizontal layout is one line; a vertical one gives a line per child line.</summary>
        public override IEnumerable<string> Describe()
        {
            return Orientation == Orientation.Horizontal
                ? new[] { string.Concat(Children.SelectMany(c => c.Describe())) }
                : base.Describe();
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }

        public Color TextColor { get; private set; }

        public Typeface Typeface { get; private set; } = Typeface.Default;

        public TypefaceStyle TypefaceStyle { get; private set; }

        public float TextSize { get; private set; } = 14f;

        public void SetTextColor(Color color) => TextColor = color;

        public void SetTypeface(Typeface typeface, TypefaceStyle style)
        {
            Typeface = typeface;
            TypefaceStyle = style;
        }

        /// <summary>
        /// The unit is ignored: the size is stored as given, where Android converts sp or dp to
        /// pixels first.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;

        public override IEnumerable<string> Describe() => new[] { Text ?? "" };
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    /// <summary>A short message; shown toasts are kept so the device can print them.</summary>
    public class Toast : Java.Lang.Object
    {
        private static readonly List<string> ShownTexts = new List<string>();

        private Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public static event Action<Toast> Showing;

        public static IReadOnlyList<string> Shown
        {
            get { lock (ShownTexts) { return ShownTexts.ToList(); } }
        }

        public string Text { get; }

        public ToastLength Duration { get; }

        public override string ToString() => Text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

        public void Show()
        {
            lock (ShownTexts)
            {
                ShownTexts.Add(Text);
            }

            Showing?.Invoke(this);
        }
    }
}
