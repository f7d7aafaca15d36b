using System;

namespace MapControl.Logic.Maps
{
    /// <summary>
    /// The overlay class that defines shape, type, points of the overlay and some elements from style
    /// </summary>
    public abstract class CustomOverlay
    {
        /// <summary>
        /// Identifier of the overlay.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();

        /// <summary>
        /// Color of the overlay
        /// </summary>
        public Xamarin.Forms.Color Color { get; set; }

        /// <summary>
        /// Equality rests only on Id, which each instance draws fresh, so two overlays with
        /// identical colour and shape stay unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CustomOverlay && Id.Equals(((CustomOverlay)obj).Id);
        }

        /// <summary>
        /// Hashes the same Id that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
