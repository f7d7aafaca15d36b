// Stand-in for Xamarin.Forms.Maps.Map, Pin and MapType (package Xamarin.Forms.Maps, not served by NuGet here).
using System;

namespace Xamarin.Forms.Maps
{
    public enum MapType
    {
        Street,
        Hybrid
    }

    /// <summary>
    /// A map view; a platform renderer draws it.
    /// </summary>
    public class Map : View
    {
        public static readonly BindableProperty MapTypeProperty =
            BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), default(MapType));

        public Map()
        {
            VerticalOptions = HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        public MapType MapType
        {
            get { return (MapType)GetValue(MapTypeProperty); }
            set { SetValue(MapTypeProperty, value); }
        }
    }

    /// <summary>
    /// A marker. Two pins are equal when label, address and position are equal.
    /// </summary>
    public class Pin : Element
    {
        public Position Position { get; set; }

        public string Label { get; set; }

        public string Address { get; set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return obj is Pin other && GetType() == other.GetType()
                && Label == other.Label && Address == other.Address && Position == other.Position;
        }

        public override int GetHashCode() => HashCode.Combine(Label, Address, Position);
    }
}
