/*
 * Extends the Forms Pin with display and behavior settings for map code to read. The constructor
 * makes pins visible and their callouts clickable by default. BottomIcons starts as an empty list
 * rather than null, so callers can add icons without a check.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MapControl.Logic.Maps
{
    public class CustomPin : Pin
    {
        public CustomPin()
        {
            IsVisible = true;
            IsCalloutClickable = true;
            BottomIcons = new List<IconType>();
        }

        public ImageSource Image { get; set; }
        public bool IsDraggable { get; set; }
        public bool IsVisible { get; set; }
        public bool IsCalloutClickable { get; set; }
        public Color DefaultPinColor { get; set; }
        public bool Clusterize { get; set; }
        public int MinZoomLevel { get; set; }
        public IconType IconType { get; set; }
        public List<IconType> BottomIcons { get; set; }
        public Callout Callout { get; set; }
        public object RelatedObject { get; set; }
        public float ZIndex { get; set; }
        public bool IsCalloutInitialStateVisible { get; set; }
        public Guid RelatedObjectId { get; set; }
        public bool ShowCircle { get; set; }
        public bool CalloutShownAtLeastOnce { get; set; }

        /// <summary>
        /// AnchorY defaults to 0.5, while the other numeric settings start at 0.
        /// </summary>
        public float AnchorY { get; set; } = 0.5f;

        /// <summary>
        /// This only delegates to the base hash, so hashing behaves exactly as in Pin.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

}
