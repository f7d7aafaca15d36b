/*
 * Converts WKT POINT, LINESTRING and POLYGON text to and from a compact form whose first letter is
 * C (circle), T (corridor), P (polygon) or R (axis-aligned rectangle). It can also parse WKT into
 * a GeometryPointPair. The readers walk a WktStreamTokenizer token by token, with helpers that
 * throw unless the expected bracket or separator comes next. ScopeGeomFromWkt and ScopeGeomToWkt
 * both negate the second value of each coordinate pair, so a round trip restores it.
 * GetGeometryPointPairFromWkt keeps that value as written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using SharpMap.Converters.WellKnownText;
using System.Text;
using System.Linq;
using System.Globalization;
namespace WelteRo.GeometrySupport
{
	public class GeometryConverter
	{
		private const int R = 6371;

		private static string GetNextEmptyOrOpener(WktStreamTokenizer tokenizer)
		{
			tokenizer.NextToken();
			string nextWord = tokenizer.GetStringValue();
			if (nextWord == "EMPTY" || nextWord == "(")
				return nextWord;
			else
				throw new Exception("Expected 'EMPTY' or '(' but encountered '" + nextWord + "'");
		}
		private static string GetNextCloserOrComma(WktStreamTokenizer tokenizer)
		{
			tokenizer.NextToken();
			string nextWord = tokenizer.GetStringValue();
			if (nextWord == "," || nextWord == ")")
				return nextWord;
			else
				throw new Exception("Expected ')' or ',' but encountered '" + nextWord + "'");
		}
		private static double GetNextNumber(WktStreamTokenizer tokenizer)
		{
			tokenizer.NextToken();
			return tokenizer.GetNumericValue();
		}

		private static string ReadPolygonText(WktStreamTokenizer tokenizer)
		{
			string nextToken = GetNextEmptyOrOpener(tokenizer);
			string geometryText;
			if (nextToken != "EMPTY")
			{
				// This opens the first ring; only that ring is read, and the tokenizer stops after
				// its closing bracket.
				GetNextEmptyOrOpener(tokenizer);
				List<Point> points = new List<Point>();
				do
				{
					// C# evaluates arguments left to right, so the first number becomes the
					// longitude and the second, negated, becomes the latitude.
					points.Add(new Point(GetNextNumber(tokenizer), -GetNextNumber(tokenizer)));
					nextToken = GetNextCloserOrComma(tokenizer);
				}
				while (nextToken == ",");

				// A WKT ring repeats its first point at the end, so five listed points give four
				// corners.
				points.RemoveAt(points.Count - 1); // Last point redundant in WKT

				StringBuilder strbldRetVal = new StringBuilder();
				bool isRectangle = false;
				// Only a four-corner ring whose geometryText share two latitudes and two longitudes
				// becomes "R"; any other ring, including a rotated square, stays "P".
				if (points.Count == 4)
				{
					// Sorting makes the two smallest and the two largest latitudes adjacent. For
					// POLYGON ((0 0, 2 0, 2 1, 0 1, 0 0)) the negated latitudes sort as -1, -1, 0,
					// 0 and the longitudes as 0, 0, 2, 2, which gives "R 0 -1 2 0".
					List<Point> rectPoints = points.OrderBy(p => p.Latitude).ToList();

					if (rectPoints[0].Latitude == rectPoints[1].Latitude && rectPoints[2].Latitude == rectPoints[3].Latitude)
					{
						decimal topY = rectPoints[0].Latitude;
						decimal botY = rectPoints[2].Latitude;

						rectPoints = points.OrderBy(p => p.Longitude).ToList();

						if (rectPoints[0].Longitude == rectPoints[1].Longitude && rectPoints[2].Longitude == rectPoints[3].Longitude)
						{
							decimal leftX = rectPoints[0].Longitude;
							decimal rightX = rectPoints[2].Longitude;

							strbldRetVal.AppendFormat(CultureInfo.InvariantCulture, "R {0} {1} {2} {3}", leftX, topY, rightX, botY);
							isRectangle = true;
						}
					}
				}

				if (!isRectangle)	// Polygon
				{
					strbldRetVal.Append("P");
					foreach (Point p in points)
					{
						strbldRetVal.AppendFormat(CultureInfo.InvariantCulture, " {0} {1}", p.Longitude, p.Latitude);
					}
				}

				geometryText = strbldRetVal.ToString();
			}
			else
				geometryText = "";
			return geometryText;
		}
		private static string ReadCircleText(WktStreamTokenizer tokenizer, double radius)
		{
			string nextToken = GetNextEmptyOrOpener(tokenizer);

			if (nextToken == "EMPTY")
				return "";

			// Only the coordinate pair is read; the closing bracket stays in the tokenizer.
			Point point = new Point(GetNextNumber(tokenizer), -GetNextNumber(tokenizer));

			return string.Format(CultureInfo.InvariantCulture, "C {0} {1} {2}", point.Longitude, point.Latitude, radius);
		}
		private static string ReadCorridorText(WktStreamTokenizer tokenizer, double radius)
		{
			string nextToken = GetNextEmptyOrOpener(tokenizer);
			if (nextToken == "EMPTY")
				return "";

			// Produces "T radius~x -y x -y"; LINESTRING (1 2, 3 4) with radius 5 gives "T 5~1 -2 3
			// -4".
			StringBuilder strBld = new StringBuilder("T ");
			strBld.AppendFormat(CultureInfo.InvariantCulture, "{0}~", radius);
			do
			{
				strBld.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} ",
					GetNextNumber(tokenizer), -GetNextNumber(tokenizer));

				nextToken = GetNextCloserOrComma(tokenizer);
			} while (nextToken == ",");

			// Removes the space left after the last pair.
			return strBld.ToString().TrimEnd();
		}

		public static string ScopeGeomFromWkt(string geometryWkt, double radius = 0)
		{
			string geometryText = "";
			WktStreamTokenizer tokenizer = new WktStreamTokenizer(new StringReader(geometryWkt));
			tokenizer.NextToken();
			// Upper-casing lets lower-case type names through; radius is used only for POINT and
			// LINESTRING.
			string type = tokenizer.GetStringValue().ToUpper();
			switch (type)
			{
				case "POINT":
					geometryText = ReadCircleText(tokenizer, radius);
					break;
				case "LINESTRING":
					geometryText = ReadCorridorText(tokenizer, radius);
					break;
				case "POLYGON":
					geometryText = ReadPolygonText(tokenizer);
					break;
				default:
					throw new Exception(string.Format(CultureInfo.InvariantCulture, "Geometrytype '{0}' is not supported.", type));
			}
			return geometryText;
		}

		public static GeometryPointPair GetGeometryPointPairFromWkt(string geometryWkt, double? buffer = null)
		{
			// Null or blank input yields null rather than an exception.
			if (String.IsNullOrWhiteSpace(geometryWkt))
				return null;

			var pair = new GeometryPointPair();
			// A null buffer is stored as 0.
			pair.Buffer = buffer ?? 0;

			WktStreamTokenizer tokenizer = new WktStreamTokenizer(new StringReader(geometryWkt));

			tokenizer.NextToken();
			pair.Geometry = tokenizer.GetStringValue().ToUpper();

			string nextToken = GetNextEmptyOrOpener(tokenizer);
			// The upper-cased type is tested, so "polygon ((..." also has its second opener read.
			if (pair.IsPolygon)
			{
				nextToken = GetNextEmptyOrOpener(tokenizer);
			}
			if (nextToken != "EMPTY")
				do
				{
					// Unlike the compact-form readers, the second value is kept without negation.
					pair.Points.Add(new Point(GetNextNumber(tokenizer), GetNextNumber(tokenizer)));
					nextToken = GetNextCloserOrComma(tokenizer);
				} while (nextToken == ",");

			return pair;
		}

		public static WktValueAndBuffer ScopeGeomToWkt(string geometryScope)
		{
			WktValueAndBuffer retVal = new WktValueAndBuffer();
			// Strings shorter than five characters are rejected before the type letter and values
			// are split out.
			if (geometryScope.Length < 5)
				throw new Exception("Invalid geometry data");
			StringBuilder strbldRetVal = new StringBuilder();
			char type = geometryScope[0];
			// Drops the type letter and the separator after it.
			geometryScope = geometryScope.Substring(2).Trim();
			switch (type)
			{
				case 'C': // Circle
					string[] parts = geometryScope.Split(' ');
					var point = new Point(
						double.Parse(parts[0], CultureInfo.InvariantCulture),
						-double.Parse(parts[1], CultureInfo.InvariantCulture)
						);
					strbldRetVal.AppendFormat(CultureInfo.InvariantCulture, "POINT ({0} {1})", point.Longitude, point.Latitude);

					retVal.BufferValue = double.Parse(parts[2], CultureInfo.InvariantCulture);
					break;
				case 'P': // Polygon
					parts = geometryScope.Split(' ');
					int numberOfParts = parts.GetLength(0);
					// An odd count drops the last value, which has no partner.
					if (numberOfParts % 2 != 0)
						numberOfParts--;

					strbldRetVal.Append("POLYGON ((");
					for (var cnt = 0; cnt < numberOfParts; cnt += 2)
					{
						strbldRetVal.AppendFormat(CultureInfo.InvariantCulture, "{0} {1}, ",
							double.Parse(parts[cnt], CultureInfo.InvariantCulture),
							-double.Parse(parts[cnt + 1], CultureInfo.InvariantCulture));
					}
					// Repeats the first pair to close the ring, as WKT requires.
					strbldRetVal.AppendFormat(CultureInfo.InvariantCulture, "{0} {1}))",
						double.Parse(parts[0], CultureInfo.InvariantCulture),
						-double.Parse(parts[1], CultureInfo.InvariantCulture));
					retVal.BufferValue = 0;
					break;
				case 'R': // Rectangle
					parts = geometryScope.Split(' ');
					// Corners run from (left, top) clockwise and back; "R 0 -1 2 0" gives POLYGON
					// ((0 1, 2 1, 2 0, 0 0, 0 1)).
					strbldRetVal.AppendFormat(CultureInfo.InvariantCulture, "POLYGON (({0} {1}, {2} {1}, {2} {3}, {0} {3}, {0} {1}))",
						double.Parse(parts[0], CultureInfo.InvariantCulture),
						-double.Parse(parts[1], CultureInfo.InvariantCulture),
						double.Parse(parts[2], CultureInfo.InvariantCulture),
						-double.Parse(parts[3], CultureInfo.InvariantCulture));

					retVal.BufferValue = 0;
					break;
				case 'T': // LineString / corridor
					// The text before '~' is the buffer and the rest holds the coordinates.
					var bufferAndCoordinates = geometryScope.Split('~');
					parts = bufferAndCoordinates[1].Split(' ');
					retVal.BufferValue = double.Parse(bufferAndCoordinates[0], CultureInfo.InvariantCulture);
					numberOfParts = parts.GetLength(0);
					if (numberOfParts % 2 != 0)
						numberOfParts--;
					for (var cnt = 0; cnt < numberOfParts; cnt += 2)
					{
						strbldRetVal.AppendFormat(CultureInfo.InvariantCulture, ", {0} {1}",
							double.Parse(parts[cnt], CultureInfo.InvariantCulture),
							-double.Parse(parts[cnt + 1], CultureInfo.InvariantCulture));
					}
					// Removes the ", " before the first pair.
					strbldRetVal.Remove(0, 2);
					strbldRetVal.Insert(0, "LINESTRING (");
					strbldRetVal.Append(")");
					break;
				default:
					throw new Exception(string.Format(CultureInfo.InvariantCulture, "Geometrytype '{0}' is not supported.", type));
			}
			retVal.Geometry = strbldRetVal.ToString();
			return retVal;

		}
	}

}
