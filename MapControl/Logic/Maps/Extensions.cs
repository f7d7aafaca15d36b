/*
 * Provides geographic helper extensions: conversion between degrees and radians, great-circle
 * distance, a bounding-box test for MapSpan, and an unsigned right shift for long.
 */
using System;
using System.Linq;
using Xamarin.Forms.Maps;

namespace MapControl.Logic.Maps
{
    public static class Extensions
    {
        public static long ZeroFillRightShift(this long self, int shiftLength)
        {
            // Casting to ulong makes the shift fill with zeros instead of copying the sign bit: -1
            // shifted by 60 gives 15, not -1.
            return (long)((ulong)self >> shiftLength);
        }

        /// <summary>
        /// The box is the center plus or minus half the span size. A center of (0,0) with 10 by 20
        /// degrees gives latitude -5..5 and longitude -10..10. Edges are compared directly, without
        /// the longitude wrap-around that CustomMapSpan.Contains handles.
        /// </summary>
        public static bool Contains(this MapSpan mapSpan, Position position)
        {
            var center = mapSpan.Center;
            var southWestPosition = new Position(center.Latitude - mapSpan.LatitudeDegrees / 2,
                                                 center.Longitude - mapSpan.LongitudeDegrees / 2);
            var northEastPosition = new Position(center.Latitude + mapSpan.LatitudeDegrees / 2,
                                                 center.Longitude + mapSpan.LongitudeDegrees / 2);
            return position.Latitude >= southWestPosition.Latitude &&
                   position.Latitude <= northEastPosition.Latitude &&
                   position.Longitude >= southWestPosition.Longitude &&
                   position.Longitude <= northEastPosition.Longitude;
        }

        public static double ToRadians(this double degrees)
        {
            return degrees * System.Math.PI / 180.0;
        }

        /// <summary>
        /// The result is in kilometres by default, or in miles when inMiles is true.
        /// </summary>
        public static double DistanceTo(this Position self, Position target, bool inMiles = false)
        {
            return GetDistance(self, target, inMiles);
        }

        public static double ToDegrees(this double val)
        {
            return val / (System.Math.PI / 180);
        }

        static double GetDistance(Position coordinateA, Position coordinateB, bool inMiles)
        {
            // These are the mean Earth radius in miles and in kilometres; the result takes the
            // same unit.
            var radius = inMiles ? 3959 : 6371;
            var deltaLatitudeRadians = ToRadians(coordinateB.Latitude - coordinateA.Latitude);
            var deltaLongitudeRadians = ToRadians(coordinateB.Longitude - coordinateA.Longitude);

            var a = System.Math.Sin(deltaLatitudeRadians / 2) * System.Math.Sin(deltaLatitudeRadians / 2) +
                    System.Math.Cos(ToRadians(coordinateA.Latitude)) * System.Math.Cos(ToRadians(coordinateB.Latitude)) *
                    System.Math.Sin(deltaLongitudeRadians / 2) * System.Math.Sin(deltaLongitudeRadians / 2);
            // This is the haversine formula. The Min clamps sqrt(a) at 1, because rounding can
            // push it just past 1 and Asin would then return NaN. For (0,0) to (0,1), a is about
            // 7.6e-5, c is about 0.01745 and the result is about 111.2 km.
            var c = 2 * System.Math.Asin(System.Math.Min(1, System.Math.Sqrt(a)));
            return radius * c;
        }
    }
}
