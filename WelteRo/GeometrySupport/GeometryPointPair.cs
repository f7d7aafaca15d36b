/*
 * Holds a parsed geometry: its type name, coordinate pairs and buffer. The Is properties compare
 * Geometry with upper-case constants, so they match only names stored upper-cased, as
 * GeometryConverter stores them.
 */
using System;
using System.Collections.Generic;

namespace WelteRo.GeometrySupport
{
	public class GeometryPointPair
	{
		public const string GEOMETRY_POINT = "POINT";
		public const string GEOMETRY_POLYGON = "POLYGON";
		public const string GEOMETRY_LINESTRING = "LINESTRING";
		public bool IsCircle { get { return Geometry == GEOMETRY_POINT; } }
		public bool IsPolygon { get { return Geometry == GEOMETRY_POLYGON; } }
		public bool IsCorridor { get { return Geometry == GEOMETRY_LINESTRING; } }
		public string Geometry { get; set; }
		public List<Point> Points { get; set; }
		public double Buffer { get; set; }

		public GeometryPointPair()
		{
			Points = new List<Point>();
		}

	}

}
