// Stand-in for the phone's display: prints the shown page as text (title bar, toolbar, tabs, menu,
// each visible control with its x:Name and text or value, list rows numbered, open alerts, maps)
// and keeps what it printed as spots that typed commands act on. Runs on the UI thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Dialog = Xamarin.Forms.Platform.Android.Dialog;
using Platform = Xamarin.Forms.Platform.Android.Platform;

namespace Launcher
{
    /// <summary>Something printed that a command can act on.</summary>
    public class Spot
    {
        public string Name;
        public string Text;
        /// <summary>Text of the label printed just before it (for entries and pickers).</summary>
        public string Caption;
        public int Row;
        /// <summary>The row itself, not a control in it.</summary>
        public bool IsRow;
        public Element Element;
        public ListView List;
        public Cell Cell;
        /// <summary>Toolbar item, tab, alert button or marker: what a tap does.</summary>
        public Action Tap;

        public bool Matches(string target, bool exact)
        {
            if (Row > 0 && target == Row.ToString(CultureInfo.InvariantCulture))
                return true;
            foreach (var s in new[] { Name, Text, Caption })
            {
                if (string.IsNullOrEmpty(s))
                    continue;
                if (exact ? string.Equals(s.Trim(), target, StringComparison.OrdinalIgnoreCase)
                          : s.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            }
            return false;
        }
    }

    public class Screen
    {
        readonly StringBuilder text = new StringBuilder();
        public readonly List<Spot> Spots = new List<Spot>();
        public Dialog Dialog;
        public MasterDetailPage Menu;
        int rows;
        string lastCaption;

        public override string ToString() => text.ToString();

        public static Screen Take()
        {
            var s = new Screen();
            s.Print();
            return s;
        }

        void Line(int depth, string line) => text.Append(' ', depth * 2).Append(line).Append('\n');

        void Print()
        {
            var app = Application.Current;
            if (app?.MainPage == null)
            {
                Line(0, "(blank screen)");
                return;
            }
            Page page = app.MainPage;
            NavigationPage bar = null;
            var toolbar = new List<ToolbarItem>();
            string tabs = null;
            // Follows what is shown: navigation top page, side menu or detail, selected tab.
            while (true)
            {
                toolbar.AddRange(page.ToolbarItems);
                if (page is NavigationPage nav && nav.CurrentPage != null)
                {
                    bar = NavigationPage.GetHasNavigationBar(nav.CurrentPage) ? nav : null;
                    toolbar.Clear();
                    toolbar.AddRange(nav.ToolbarItems);
                    page = nav.CurrentPage;
                }
                else if (page is MasterDetailPage md && md.Detail != null)
                {
                    Menu = md;
                    if (md.IsPresented && md.Master != null)
                    {
                        page = md.Master;
                        bar = null;
                        toolbar.Clear();
                        Line(0, "== menu ==" + Background(md.Master));
                    }
                    else
                        page = md.Detail;
                }
                else if (page is TabbedPage tp && tp.CurrentPage != null)
                {
                    var parts = new List<string>();
                    foreach (var child in tp.Children)
                    {
                        var c = child;
                        parts.Add(c == tp.CurrentPage ? "*" + c.Title + "*" : c.Title);
                        Spots.Add(new Spot { Text = c.Title, Element = c, Tap = () => tp.CurrentPage = c });
                    }
                    tabs = "tabs: " + string.Join(" | ", parts);
                    page = tp.CurrentPage;
                }
                else
                    break;
            }
            if (bar != null)
            {
                var title = bar.CurrentPage.Title;
                var view = NavigationPage.GetTitleView(bar.CurrentPage);
                if (view != null)
                    title = string.Join(" ", Texts(view));
                var back = bar.StackDepth > 1 ? "< " : Menu != null ? "☰ " : "";
                Line(0, back + "== " + title + " ==" + (bar.BarBackgroundColor.IsDefault ? "" : "  (bar " + Hex(bar.BarBackgroundColor) + ")") + "  [" + page.GetType().Name + "]");
            }
            else
                Line(0, "[" + page.GetType().Name + "]");
            if (toolbar.Count > 0)
            {
                var parts = new List<string>();
                foreach (var item in toolbar)
                {
                    var i = item;
                    // An item shows its text, else its icon (named by its file).
                    var label = !string.IsNullOrWhiteSpace(i.Text) ? i.Text : System.IO.Path.GetFileNameWithoutExtension(File(i.IconImageSource) ?? "") is string icon && icon.Length > 0 ? icon : i.Text ?? "";
                    parts.Add("[" + label + "]");
                    Spots.Add(new Spot { Name = i.StyleId ?? "toolbar " + (parts.Count), Text = label, Element = i, Tap = () => ((IMenuItemController)i).Activate() });
                }
                Line(0, "toolbar: " + string.Join(" ", parts));
            }
            if (tabs != null)
                Line(0, tabs);
            Walk(page, 0);
            PrintDialog();
        }

        void PrintDialog()
        {
            var dialog = Platform.OpenDialogs.LastOrDefault();
            if (dialog == null)
                return;
            Dialog = dialog;
            Spots.Clear();
            var buttons = new List<string>();
            buttons.Add(dialog.Destruction);
            buttons.AddRange(dialog.Buttons);
            buttons.Add(dialog.Accept);
            buttons.Add(dialog.Cancel);
            buttons = buttons.Where(b => !string.IsNullOrEmpty(b)).ToList();
            var head = string.Join(" | ", new[] { dialog.Title, dialog.Message }.Where(s => !string.IsNullOrEmpty(s)));
            Line(0, (dialog.Buttons.Count > 0 ? "choose: " : "alert: ") + head);
            Line(1, string.Join(" ", buttons.Select(b => "[" + b + "]")));
            foreach (var b in buttons)
            {
                var answer = b;
                Spots.Add(new Spot { Text = b, Tap = () => dialog.Answer(answer) });
            }
        }

        /// <summary>The page's own name for an element: x:Name (StyleId) or a field holding it.</summary>
        static string NameOf(Element e)
        {
            if (!string.IsNullOrEmpty(e.StyleId))
                return e.StyleId;
            if (!string.IsNullOrEmpty(e.AutomationId))
                return e.AutomationId;
            for (var p = e.Parent; p != null; p = p.Parent)
            {
                if (!(p is Page) && !(p is ContentView) && !(p is ViewCell))
                    continue;
                foreach (var f in p.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                    if (f.FieldType.IsInstanceOfType(e) && ReferenceEquals(f.GetValue(p), e) && !f.Name.StartsWith("<"))
                        return f.Name;
                if (p is Page)
                    break;
            }
            return null;
        }

        void Add(int depth, Element e, string kind, string value, string caption = null)
        {
            var name = NameOf(e);
            var paren = kind.IndexOf(" (", StringComparison.Ordinal);
            var head = name == null ? kind : paren < 0 ? kind + " #" + name : kind.Insert(paren, " #" + name);
            Line(depth, value == null ? head : head + ": " + value);
            // A control in a list row is known by the row's texts.
            Spots.Add(new Spot { Name = name, Text = Plain(value), Caption = caption ?? (rowNow > 0 ? rowCaption : lastCaption), Element = e, Row = rowNow, List = listNow, Cell = cellNow });
        }

        static string Plain(string value) => value?.Trim('[', ']', '"');

        int rowNow;
        string rowCaption;
        ListView listNow;
        Cell cellNow;

        void Walk(Element e, int depth)
        {
            if (e is VisualElement ve && !ve.IsVisible)
                return;
            switch (e)
            {
                case Label l:
                    var t = (l.FormattedText?.ToString() ?? l.Text)?.Trim();
                    if (!string.IsNullOrWhiteSpace(t))
                    {
                        // A badge: a frame around one label shows its state by its colour.
                        var bg = Background(l);
                        if (bg.Length == 0 && l.Parent is Frame badge)
                            bg = Background(badge);
                        Add(depth, l, "Label", t + bg);
                        lastCaption = t;
                    }
                    return;
                case Button b:
                    Add(depth, b, "Button", "[" + (b.Text ?? File(b.ImageSource)) + "]" + Enabled(b) + Background(b));
                    return;
                case ImageButton ib:
                    Add(depth, ib, "ImageButton", "[" + File(ib.Source) + "]" + Enabled(ib));
                    return;
                case SearchBar sb:
                    Add(depth, sb, "SearchBar" + Paren(sb.Placeholder), Quote(sb.Text), sb.Placeholder);
                    return;
                case Entry en:
                    Add(depth, en, "Entry" + Paren(en.Placeholder) + (en.IsPassword ? " hidden" : ""), en.IsPassword ? Quote(new string('*', en.Text?.Length ?? 0)) : Quote(en.Text) + Enabled(en), en.Placeholder ?? lastCaption);
                    return;
                case Editor ed:
                    Add(depth, ed, "Editor" + Paren(ed.Placeholder), Quote(ed.Text), ed.Placeholder ?? lastCaption);
                    return;
                case Switch sw:
                    Add(depth, sw, "Switch", sw.IsToggled ? "on" : "off");
                    return;
                case CheckBox cb:
                    Add(depth, cb, "CheckBox", cb.IsChecked ? "[x]" : "[ ]");
                    return;
                case Picker pk:
                    var items = Enumerable.Range(0, pk.Items.Count).Select(i => pk.Items[i]);
                    var chosen = pk.SelectedIndex >= 0 && pk.SelectedIndex < pk.Items.Count ? pk.Items[pk.SelectedIndex] : "(none)";
                    Add(depth, pk, "Picker" + Paren(pk.Title), chosen + "  {" + string.Join(" | ", items) + "}", pk.Title ?? lastCaption);
                    return;
                case DatePicker dp:
                    Add(depth, dp, "DatePicker", dp.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), lastCaption);
                    return;
                case TimePicker tm:
                    Add(depth, tm, "TimePicker", tm.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture), lastCaption);
                    return;
                case Slider sl:
                    Add(depth, sl, "Slider", sl.Value.ToString(CultureInfo.InvariantCulture));
                    return;
                case ActivityIndicator ai:
                    if (ai.IsRunning)
                        Line(depth, "(loading)");
                    return;
                case Image im:
                    if (im.Source != null && (HasTap(im) || NameOf(im) != null || im.Source is StreamImageSource))
                        Add(depth, im, "Image", File(im.Source));
                    return;
                case ListView lv:
                    PrintList(lv, depth);
                    return;
                case ItemsView itemsView:
                    PrintItems(itemsView, depth);
                    return;
                case Xamarin.Forms.Maps.Map map:
                    PrintMap(map, depth);
                    return;
            }
            var tappable = HasTap(e) || (e is Frame || e is BoxView) && NameOf(e) != null;
            if (tappable)
            {
                // An unnamed spot with no text shows its picture (e.g. an icon in a frame), as the finger sees it.
                var shown = string.Join(" ", Texts(e));
                var picture = NameOf(e) == null && shown.Length == 0 ? Children(e).OfType<Image>().Select(i => File(i.Source)).FirstOrDefault() : null;
                Line(depth, (NameOf(e) is string n ? "#" + n + " " : "") + "(tap)" + (picture != null ? " " + picture : "") + Background(e as VisualElement));
                Spots.Add(new Spot { Name = NameOf(e), Element = e, Row = rowNow, List = listNow, Cell = cellNow, Text = picture ?? shown });
            }
            var inner = text.Length;
            foreach (var child in Children(e))
                Walk(child, tappable ? depth + 1 : depth);
            // Something tappable around a single line is shown on that line.
            if (tappable && text.Length > inner && text.ToString(inner, text.Length - inner).TrimEnd('\n').IndexOf('\n') < 0)
            {
                var only = text.ToString(inner, text.Length - inner).Trim();
                text.Length = inner - 1;
                text.Append(' ').Append(only).Append('\n');
            }
        }

        static IEnumerable<Element> Children(Element e)
        {
            if (e is ContentPage cp)
                return cp.LogicalChildren.Where(c => c == cp.Content).Concat(cp.LogicalChildren.Where(c => c != cp.Content));
            if (e is ViewCell vc)
                return vc.View == null ? Enumerable.Empty<Element>() : new Element[] { vc.View };
            if (e is Layout<View> layout)
                return layout.Children;
            if (e is ContentView cv)
                return cv.Content == null ? Enumerable.Empty<Element>() : new Element[] { cv.Content };
            if (e is ScrollView sv)
                return sv.Content == null ? Enumerable.Empty<Element>() : new Element[] { sv.Content };
            if (e is Frame f)
                return f.Content == null ? Enumerable.Empty<Element>() : new Element[] { f.Content };
            return e.LogicalChildren;
        }

        /// <summary>Shown texts within an element, in order.</summary>
        static IEnumerable<string> Texts(Element e)
        {
            if (e is VisualElement v && !v.IsVisible)
                yield break;
            if (e is Label l && !string.IsNullOrWhiteSpace(l.FormattedText?.ToString() ?? l.Text))
                yield return l.FormattedText?.ToString() ?? l.Text;
            if (e is Button b && b.Text != null)
                yield return b.Text;
            if (e is ListView)
                yield break;
            foreach (var c in Children(e))
                foreach (var t in Texts(c))
                    yield return t;
        }

        /// <summary>A row's texts: side by side in a horizontal stack, else apart.</summary>
        static string RowText(Element e)
        {
            if (e is VisualElement v && !v.IsVisible)
                return null;
            if (e is Label l)
                return (l.FormattedText?.ToString() ?? l.Text)?.Trim();
            var parts = Children(e).Select(RowText).Where(t => !string.IsNullOrEmpty(t));
            return string.Join(e is StackLayout stack && stack.Orientation == StackOrientation.Horizontal ? " " : " | ", parts);
        }

        static bool HasTap(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        void PrintList(ListView lv, int depth)
        {
            var name = NameOf(lv);
            Line(depth, "List" + (name != null ? " #" + name : "") + (lv.IsRefreshing ? " (refreshing)" : "") + ":");
            Spots.Add(new Spot { Name = name, Element = lv, List = lv });
            if (lv.Header is View header)
                Walk(header, depth + 1);
            var cells = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            Appear(lv, Math.Min(cells.Count, VisibleRows));
            var flow = lv is DLToolkit.Forms.Controls.FlowListView;
            for (var i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                if (flow && cell is ViewCell fc && fc.View is Grid grid && cell.BindingContext is IList)
                {
                    foreach (var item in grid.Children)
                        PrintRow(lv, cell, item, depth + 1);
                }
                else if (flow && !(cell.BindingContext is IList))
                {
                    var texts = Texts(cell).ToList();
                    Line(depth + 1, "... " + (texts.Count > 0 ? string.Join(" | ", texts) : "more"));
                }
                else
                    PrintRow(lv, cell, cell, depth + 1);
            }
            if (lv.Footer is View footer)
                Walk(footer, depth + 1);
        }

        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<ItemsView, Dictionary<object, View>> ItemViews = new System.Runtime.CompilerServices.ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

        /// <summary>A CollectionView's rows: one view per item from its template, kept while the item is.</summary>
        void PrintItems(ItemsView items, int depth)
        {
            var name = NameOf(items);
            Line(depth, "List" + (name != null ? " #" + name : "") + ":");
            Spots.Add(new Spot { Name = name, Element = items });
            var views = ItemViews.GetOrCreateValue(items);
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            foreach (var gone in views.Keys.Where(k => !source.Contains(k)).ToList())
                views.Remove(gone);
            foreach (var item in source)
            {
                if (!views.TryGetValue(item, out var view))
                {
                    var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                    var content = template?.CreateContent();
                    view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
                    view.BindingContext = item;
                    view.Parent = items;
                    views[item] = view;
                }
                PrintRow(null, null, view, depth + 1);
            }
        }

        /// <summary>Rows a phone screen shows without scrolling.</summary>
        public const int VisibleRows = 8;
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Cell, object> Appeared = new System.Runtime.CompilerServices.ConditionalWeakTable<Cell, object>();

        /// <summary>The list's first rows come on the screen (ItemAppearing), as the platform reports them.</summary>
        public static void Appear(ListView lv, int count)
        {
            var cells = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            for (var i = 0; i < count && i < cells.Count; i++)
            {
                var cell = cells[i];
                if (Appeared.TryGetValue(cell, out _))
                    continue;
                Appeared.Add(cell, null);
                lv.SendCellAppearing(cell);
            }
        }

        void PrintRow(ListView lv, Cell cell, Element content, int depth)
        {
            rowNow = ++rows;
            listNow = lv;
            cellNow = cell;
            rowCaption = string.Join(" ", Texts(content));
            var start = text.Length;
            var spots = Spots.Count;
            if (cell is TextCell tc && content == cell)
                Add(depth, cell, "Row", tc.Text + (tc.Detail != null ? " | " + tc.Detail : ""));
            else
                Walk(content, depth + 1);
            // Simple rows are one line: their texts joined; rows with controls keep their lines.
            var body = text.ToString(start, text.Length - start);
            var lines = body.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
            text.Length = start;
            var plain = lines.All(s => s.StartsWith("Label") || s.StartsWith("Row") || s.StartsWith("(tap)") && (s.Length == 5 || s[5] != ' ' || s.Substring(6).StartsWith("Label") || s.Substring(6).StartsWith("{")));
            var rowName = NameOf(content);
            if (plain)
                Line(depth, rowNow + ". " + (cell is TextCell tc2 && content == cell ? tc2.Text + (tc2.Detail != null ? " | " + tc2.Detail : "") : RowText(content)));
            else
            {
                Line(depth, rowNow + ".");
                text.Append(body);
            }
            Spots.Insert(spots, new Spot { IsRow = true, Row = rowNow, Name = rowName, Text = string.Join(" ", Texts(content)), Element = content, List = lv, Cell = cell });
            rowNow = 0;
            listNow = null;
            cellNow = null;
        }

        void PrintMap(Xamarin.Forms.Maps.Map map, int depth)
        {
            var name = NameOf(map);
            var native = (Platform.GetRenderer(map) as Xamarin.Forms.Maps.Android.MapRenderer)?.Map;
            Line(depth, "Map" + (name != null ? " #" + name : "") + " (" + map.MapType + ")" + (native == null ? " loading" : ""));
            Spots.Add(new Spot { Name = name, Element = map });
            if (native == null)
                return;
            var cam = native.CameraPosition;
            if (cam != null)
                Line(depth + 1, "camera " + Pos(cam.Target) + " zoom " + cam.Zoom.ToString("0.#", CultureInfo.InvariantCulture));
            var n = 0;
            foreach (var m in native.Markers.Where(m => m.IsVisible))
            {
                var marker = m;
                n++;
                var icon = marker.Icon?.Description;
                Line(depth + 1, "marker " + n + ": " + (marker.Title ?? "") + " @" + Pos(marker.Position) + (icon != null ? " icon " + icon : "") + (marker.IsInfoWindowShown ? " (callout)" : ""));
                Spots.Add(new Spot { Name = "marker " + n, Text = marker.Title, Tap = () => native.ClickMarker(marker) });
            }
            foreach (var l in native.Polylines)
                Line(depth + 1, "line " + l.Points.Count + " points " + Pos(l.Points.FirstOrDefault()) + " .. " + Pos(l.Points.LastOrDefault()) + " " + Hex(l.Color));
            foreach (var p in native.Polygons)
                Line(depth + 1, "polygon " + p.Points.Count + " points " + string.Join(" ", p.Points.Take(6).Select(Pos)) + (p.Points.Count > 6 ? " .." : ""));
            foreach (var c in native.Circles)
                Line(depth + 1, "circle " + Pos(c.Center) + " r " + c.Radius.ToString("0", CultureInfo.InvariantCulture) + " m");
            if (native.InfoWindowMarker != null)
            {
                var lines = native.InfoWindowView?.Describe();
                Line(depth + 1, "callout: " + (native.InfoWindowMarker.Title ?? "") + (lines != null ? " | " + string.Join(" | ", lines) : ""));
            }
        }

        static string Pos(Android.Gms.Maps.Model.LatLng p) =>
            p == null ? "-" : p.Latitude.ToString("0.#####", CultureInfo.InvariantCulture) + "," + p.Longitude.ToString("0.#####", CultureInfo.InvariantCulture);

        static string Paren(string s) => string.IsNullOrEmpty(s) ? "" : " (" + s + ")";

        static string Quote(string s) => "\"" + (s ?? "") + "\"";

        static string Enabled(VisualElement v) => v.IsEnabled ? "" : " (disabled)";

        static string Background(VisualElement v)
        {
            if (v == null || v.BackgroundColor.IsDefault || v.BackgroundColor.A == 0)
                return "";
            return " {" + Hex(v.BackgroundColor) + "}";
        }

        public static string Hex(Color c) =>
            c.IsDefault ? "default" : "#" + (c.A < 1 ? ((int)(c.A * 255)).ToString("X2") : "") + ((int)(c.R * 255)).ToString("X2") + ((int)(c.G * 255)).ToString("X2") + ((int)(c.B * 255)).ToString("X2");

        static string Hex(int argb) => "#" + argb.ToString("X8");

        static string File(ImageSource source) =>
            source is FileImageSource f ? f.File : source is UriImageSource u ? u.Uri?.ToString() : source is StreamImageSource s ? Picture(s) : source == null ? null : "image";

        /// <summary>A picture made from data (e.g. a logo from the server): "png 4x4", else its size.</summary>
        static string Picture(StreamImageSource source)
        {
            var data = new System.IO.MemoryStream();
            using (var stream = source.Stream(System.Threading.CancellationToken.None).Result)
                stream.CopyTo(data);
            var b = data.ToArray();
            return b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G'
                ? "png " + (b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19]) + "x" + (b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23])
                : "image of " + b.Length + " bytes";
        }
    }
}
