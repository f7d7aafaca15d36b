/*
 * Wraps a CustomPin as a clustering item and turns it into Google Maps marker options.
 * InitializeMarkerOptions copies the pin's coordinates, non-blank label and address, anchor and z
 * index, then builds the icon. With a label, it composes one bitmap holding the main icon, any
 * smaller secondary icons to its right, an outlined text label below and optionally a circle. With
 * a label but no main icon, the label alone is the icon; with no label, the main icon resource is
 * used as is. The renderer assigns Marker once the map marker exists.
 */
using MapControl.Logic.Maps;
using Android.App;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Com.Google.Maps.Android.Clustering;
using System;
using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace MapControl.Android
{
    public class CustomMarker : Java.Lang.Object, IClusterItem
    {
        private readonly Context _context;
        private readonly int? _iconResourceId;
        private readonly List<int?> _secondaryIconResourceIds;
        private readonly float _labelTextSize;
        private float _labelStrokeWidth;

        public CustomPin Pin { get; set; }

        public LatLng Position => new LatLng(Pin.Position.Latitude, Pin.Position.Longitude);

        public string Snippet => Pin.Address;

        public string Title => Pin.Label;

        /// <summary>
        /// Null until the cluster renderer assigns the created map marker; only code in this
        /// assembly can set it.
        /// </summary>
        public Marker Marker { get; internal set; }
        public bool CalloutShownAtLeastOnce { get; set; }

        public CustomMarker(CustomPin pin, Context context, int? iconResourceId,
            List<int?> secondaryIconResourceIds, float labelTextSize, float labelStrokeWidth)
        {
            Pin = pin;
            _context = context;
            _iconResourceId = iconResourceId;
            _secondaryIconResourceIds = secondaryIconResourceIds;
            _labelTextSize = labelTextSize;
            _labelStrokeWidth = labelStrokeWidth;
        }

        /// <summary>
        /// Passing false for setPosition leaves any position already on the options unchanged.
        /// </summary>
        public void InitializeMarkerOptions(MarkerOptions markerOptions, bool setPosition = true)
        {
            if (setPosition)
            {
                markerOptions.SetPosition(new LatLng(Pin.Position.Latitude, Pin.Position.Longitude));
            }

            if (!string.IsNullOrWhiteSpace(Pin.Label))
            {
                markerOptions.SetTitle(Pin.Label);
            }

            if (!string.IsNullOrWhiteSpace(Pin.Address))
            {
                markerOptions.SetSnippet(Pin.Address);
            }

            // The anchor is horizontally centred. Pin.AnchorY gives the vertical anchor as a
            // fraction of icon height, from 0 at the top to 1 at the bottom.
            markerOptions.Anchor(0.5f, Pin.AnchorY);
            markerOptions.InvokeZIndex(Pin.ZIndex);
            UpdateImage(markerOptions);
        }

        private Bitmap CreateMarkerIconBitmap()
        {
            return CreateIconBitmap(_iconResourceId);
        }

        /// <summary>
        /// A null resource id gives a null bitmap, which UpdateImage treats as having no main icon.
        /// </summary>
        private Bitmap CreateIconBitmap(int? resourceId)
        {
            if (resourceId.HasValue)
            {
                return BitmapFactory.DecodeResource(_context.Resources, resourceId.Value);                       
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The label bitmap is the measured text size plus 10 pixels each way. The text is drawn
        /// twice at the same spot: first as a black outline of _labelStrokeWidth, then filled white
        /// on top. Pin.Label must be non-null; UpdateImage only calls this for non-blank labels.
        /// </summary>
        private Bitmap CreateMarkerLabelBitmap()
        {
            int verticalPadding = 10;
            int horizontalPadding = 10;

            using (var boundsRect = new Rect())
            using (Paint stroke = new Paint
            {
                TextSize = _labelTextSize,
                AntiAlias = true,
                StrokeWidth = _labelStrokeWidth,
                Color = Color.Black
            })
            using (Paint text = new Paint
            {
                TextSize = _labelTextSize,
                AntiAlias = true,
                Color = Color.White
            })
            {

                stroke.GetTextBounds(Pin.Label, 0, Pin.Label.Length, boundsRect);
                stroke.SetStyle(Paint.Style.Stroke);

                var bitmap = Bitmap.CreateBitmap(
                    boundsRect.Width() + horizontalPadding,
                    boundsRect.Height() + verticalPadding,
                    Bitmap.Config.Argb8888);

                using (Canvas canvas = new Canvas(bitmap))
                {
                    // Centres the text horizontally: with bounds width 90, the bitmap is 100 wide
                    // and the text starts at 5. The baseline sits 10 above the bottom.
                    float textX = bitmap.Width / 2f - boundsRect.Width() / 2f;
                    float bottomY = bitmap.Height - verticalPadding;

                    canvas.DrawText(Pin.Label, textX, bottomY, stroke);
                    canvas.DrawText(Pin.Label, textX, bottomY, text);
                }

                return bitmap;
            }
        }

        private void SetIconFromBitmap(Bitmap bitmap, MarkerOptions markerOptions)
        {
            using (BitmapDescriptor bitmapDescriptorMarker = BitmapDescriptorFactory.FromBitmap(bitmap))
            {
                markerOptions.SetIcon(bitmapDescriptorMarker);
            }
        }

        private void UpdateImage(MarkerOptions markerOptions)
        {
            if (!string.IsNullOrWhiteSpace(Pin.Label))
            {
                // All three source bitmaps are released when this block ends, after the composed
                // icon has been set.
                using (Bitmap bitmapMarker = CreateMarkerIconBitmap())
                using (Bitmap bitmapLabel = CreateMarkerLabelBitmap())
                using (Bitmap circleMarker = CreateIconBitmap(Resource.Drawable.blackcircle24))
                {
                    // Without a main icon resource, the plain label becomes the whole icon.
                    if (bitmapMarker == null)
                    {
                        SetIconFromBitmap(bitmapLabel, markerOptions);
                        return;
                    }

                    int labelPadding = 20;
                    int circlePadding = 5;
                    int secondaryIconPadding = 20;
                    double secondaryIconSizePcg = 50.0 * 0.01;
                    double secondaryIconGapPcg = 0.2f;

                    //sum up secondary icons width/height if any
                    int secondaryIconsWidth = 0;
                    int secondaryIconSize = 0;
                    int secondaryIconsGap = 0;

                    // Secondary icons are sized from the main icon width. For width 40, each is 20
                    // square with 8 between them, so two icons take 2 * 20 + 1 * 8 + 20 padding =
                    // 68.
                    if (_secondaryIconResourceIds != null && _secondaryIconResourceIds.Count > 0)
                    {
                        secondaryIconsGap = (int)(bitmapMarker.Width * secondaryIconGapPcg);
                        secondaryIconSize = (int)(bitmapMarker.Width * secondaryIconSizePcg);

                        secondaryIconsWidth = _secondaryIconResourceIds.Count * secondaryIconSize +
                                              (_secondaryIconResourceIds.Count - 1) * secondaryIconsGap +
                                              secondaryIconPadding;
                    }

                    // Secondary width is counted on both sides so the main icon stays horizontally
                    // centred. With the numbers above, the width is 40 + 2 * 68 = 176, or the
                    // label width if larger.
                    int newBitmapWidth = Math.Max(bitmapLabel.Width, bitmapMarker.Width + secondaryIconsWidth * 2);
                    int newBitmapHeight = bitmapMarker.Height + labelPadding + bitmapLabel.Height;
                    
                    // With a circle, the icon sits at the top and the circle below it. Without
                    // one, a second label-sized band is added so the icon, drawn at the vertical
                    // centre, sits above the label. For icon height 40 and label height 30, that
                    // gives 40 + 20 + 30 + 20 + 30 = 140, with the icon top at 50 and the label
                    // top at 100. With a 24-high circle it is 40 + 20 + 30 + 5 + 24 = 119.
                    if (Pin.ShowCircle)
                    {
                        newBitmapHeight += circlePadding + circleMarker.Height;
                    }
                    else
                    {
                        newBitmapHeight += labelPadding + bitmapLabel.Height;
                    }

                    using (Bitmap newBitmapMarker = Bitmap.CreateBitmap(newBitmapWidth, newBitmapHeight, Bitmap.Config.Argb8888))
                    {
                        using (Canvas canvas = new Canvas(newBitmapMarker))
                        {
                            canvas.DrawBitmap(bitmapMarker,
                                   (newBitmapWidth - bitmapMarker.Width) / 2f,
                                   Pin.ShowCircle ? 0 : newBitmapHeight / 2f - bitmapMarker.Height / 2f,
                                   null);

                            // The label's top is set so half of labelPadding (10) is left below
                            // it.
                            canvas.DrawBitmap(bitmapLabel,
                                  (newBitmapWidth - bitmapLabel.Width) / 2f,
                                  newBitmapHeight - bitmapLabel.Height - labelPadding / 2f,
                                  null);

                            // secondary (smaller) icons, if any
                            if (_secondaryIconResourceIds != null && _secondaryIconResourceIds.Count > 0)
                            {
                                for (int i = 0; i < _secondaryIconResourceIds.Count; i++)
                                {
                                    using (var ico = CreateIconBitmap(_secondaryIconResourceIds[i]))
                                    using (var scaledIco = Bitmap.CreateScaledBitmap(ico, secondaryIconSize, secondaryIconSize, true))
                                    {
                                        // Each secondary icon starts 20 pixels right of the main
                                        // icon's right edge, stepping by size plus gap, and is
                                        // vertically centred on the main icon.
                                        canvas.DrawBitmap(
                                               scaledIco,
                                               newBitmapWidth / 2f + bitmapMarker.Width / 2f + secondaryIconPadding + i * (secondaryIconSize + secondaryIconsGap),
                                               (Pin.ShowCircle ? bitmapMarker.Height / 2f : newBitmapHeight / 2f) - secondaryIconSize / 2f, //vertical center of the main icon
                                               null);
                                    }
                                }
                            }

                            if (Pin.ShowCircle)
                            {
                                // The circle is centred in the whole bitmap, not just under the
                                // icon.
                                canvas.DrawBitmap(circleMarker,
                                       (newBitmapWidth - circleMarker.Width) / 2f,
                                       newBitmapHeight / 2f - circleMarker.Height / 2f,
                                       null);
                            }
                        }

                        SetIconFromBitmap(newBitmapMarker, markerOptions);
                        return;
                    }
                }
            }

            // Reached only for a blank label. The main icon resource is used directly; with no
            // resource id, the options keep whatever icon they already had.
            if (_iconResourceId.HasValue)
            {
                using (BitmapDescriptor bitmapDescriptorMarker =
                    BitmapDescriptorFactory.FromResource(_iconResourceId.Value))
                {
                    markerOptions.SetIcon(bitmapDescriptorMarker);
                }
            }            
        }
    }
}
