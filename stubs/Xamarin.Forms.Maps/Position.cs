// Stand-in for Xamarin.Forms.Maps.Position (package Xamarin.Forms.Maps, not served by NuGet here).
using System;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A geographic point; latitude is clamped to [-90, 90] and longitude to [-180, 180].
    /// Equality is by value, so new Position() equals new Position(0, 0).
    /// </summary>
    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = Math.Min(Math.Max(longitude, -180.0), 180.0);
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public bool Equals(Position other) => Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);

        public override bool Equals(object obj) => obj is Position other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Latitude, Longitude);

        public static bool operator ==(Position left, Position right) => left.Equals(right);

        public static bool operator !=(Position left, Position right) => !left.Equals(right);

        public override string ToString() => FormattableString.Invariant($"{Latitude}, {Longitude}");
    }
}
