// Stand-in for Android.Graphics (Color, Bitmap, BitmapFactory, Canvas, Paint, Rect, Typeface),
// Android.Graphics.Drawables.Drawable and AndroidX.Core.Content.Resources.ResourcesCompat.
// Nothing is painted: a bitmap keeps its size and a list of what was drawn on it (resource names
// and texts), so a marker icon can be told apart on the device's screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int _argb;

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            _argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
        }

        private Color(int argb)
        {
            _argb = argb;
        }

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);

        public int ToArgb() => _argb;

        public static implicit operator int(Color color) => color._argb;

        /// <summary>"#RRGGBB" or "#AARRGGBB"; anything else throws.</summary>
        public static Color ParseColor(string colorString)
        {
            // Android's ParseColor also accepts colour names such as red or gray; this stub throws
            // for every name.
            if (colorString != null && colorString.StartsWith("#") && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
            {
                return new Color((int)(colorString.Length == 7 ? value | 0xff000000 : value));
            }

            throw new ArgumentException("Unknown color");
        }

        public override string ToString() => $"#{(uint)_argb:x8}";
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface Default { get; } = new Typeface();
    }

    public class Rect : Java.Lang.Object
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height, IEnumerable<string> content)
        {
            Width = width;
            Height = height;
            Content.AddRange(content);
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>What was drawn on the bitmap, in order: resource names and quoted texts.</summary>
        public List<string> Content { get; } = new List<string>();

        public string Description => string.Join("+", Content);

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height, Enumerable.Empty<string>());

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight, src.Content);

        public sealed class Config : Java.Lang.Object
        {
            private Config()
            {
            }

            public static Config Argb8888 { get; } = new Config();
        }
    }

    public static class BitmapFactory
    {
        /// <summary>Drawables are decoded at 48 x 48 px; the bitmap remembers the resource name.</summary>
        public static Bitmap DecodeResource(global::Android.Content.Res.Resources res, int id)
        {
            return new Bitmap(48, 48, new[] { global::Android.Content.Res.ResourceTable.NameOf(id) });
        }
    }

    public class Canvas : Java.Lang.Object
    {
        private readonly Bitmap _bitmap;

        public Canvas(Bitmap bitmap)
        {
            _bitmap = bitmap;
        }

        public void DrawText(string text, float x, float y, Paint paint)
        {
            string quoted = "'" + text + "'";
            // Android paints the same text again on each call; this stub records a text only once
            // per bitmap, so drawing a repeated label leaves one entry.
            if (!_bitmap.Content.Contains(quoted))
            {
                _bitmap.Content.Add(quoted);
            }
        }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
            // Position and paint are ignored: only the source's recorded content is appended,
            // where Android would paint its pixels at left and top.
            _bitmap.Content.AddRange(bitmap.Content);
        }
    }

    public class Paint : Java.Lang.Object
    {
        public float TextSize { get; set; } = 12f;
        public bool AntiAlias { get; set; }
        public float StrokeWidth { get; set; }
        public Color Color { get; set; }
        public Style CurrentStyle { get; private set; } = Style.Fill;

        public void SetStyle(Style style) => CurrentStyle = style;

        /// <summary>Text is measured at 0.55 of the text size per character and 0.75 of it high.</summary>
        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            bounds.Left = 0;
            // Unlike Android, which measures the glyphs, only the character count end - start
            // matters here: at TextSize 12, four characters give Top -9 and Right ceil(26.4) = 27.
            bounds.Top = -(int)Math.Ceiling(TextSize * 0.75f);
            bounds.Right = (int)Math.Ceiling((end - start) * TextSize * 0.55f);
            bounds.Bottom = 0;
        }

        public sealed class Style : Java.Lang.Object
        {
            private Style()
            {
            }

            public static Style Fill { get; } = new Style();
            public static Style Stroke { get; } = new Style();
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Drawable(string name)
        {
            Name = name;
        }

        /// <summary>The resource name it was loaded from.</summary>
        public string Name { get; }
    }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat
    {
        public static global::Android.Graphics.Drawables.Drawable GetDrawable(global::Android.Content.Res.Resources res, int id, global::Android.Content.Res.Resources.Theme theme)
        {
            return new global::Android.Graphics.Drawables.Drawable(global::Android.Content.Res.ResourceTable.NameOf(id));
        }
    }
}
