/*
 * Checks that GeometryConverter reads WKT into point lists with a buffer, and converts between WKT
 * and a compact scope text. Points keep WKT's x-then-y order, so POINT (4.89 52.37) becomes
 * Point(4.89, 52.37).
 */
using WelteRo.GeometrySupport;
using Xunit;

namespace Base.Tests
{
	public class GeometryConverterTests
	{
		[Fact]
		public void PlaceWktBecomesPointPairs()
		{
			var circle = GeometryConverter.GetGeometryPointPairFromWkt("POINT (4.89 52.37)", 150);
			Assert.True(circle.IsCircle);
			Assert.Equal(150, circle.Buffer);
			Assert.Equal(new Point(4.89m, 52.37m), Assert.Single(circle.Points));

			var polygon = GeometryConverter.GetGeometryPointPairFromWkt("POLYGON ((4.8 52.3, 4.9 52.3, 4.9 52.4, 4.8 52.3))");
			Assert.True(polygon.IsPolygon);
			Assert.Equal(4, polygon.Points.Count);
			Assert.Equal(new Point(4.9m, 52.4m), polygon.Points[2]);

			var corridor = GeometryConverter.GetGeometryPointPairFromWkt("LINESTRING (4.8 52.3, -4.95 -52.35)", 25);
			Assert.True(corridor.IsCorridor);
			Assert.Equal(25, corridor.Buffer);
			Assert.Equal(new Point(-4.95m, -52.35m), corridor.Points[1]);

			// A blank WKT string gives null rather than an empty geometry.
			Assert.Null(GeometryConverter.GetGeometryPointPairFromWkt(" "));
		}

		[Fact]
		public void ScopeTextRoundTripsThroughWkt()
		{
			// In the scope text every second coordinate changes sign. POINT (5 52) with 100 gives
			// C 5 -52 100, and the ring spanning x 0..2 and y 1..3 gives R 0 -3 2 -1.
			// ScopeGeomToWkt turns the corridor text back into its LINESTRING.
			Assert.Equal("C 5 -52 100", GeometryConverter.ScopeGeomFromWkt("POINT (5 52)", 100));
			Assert.Equal("R 0 -3 2 -1", GeometryConverter.ScopeGeomFromWkt("POLYGON ((0 1, 2 1, 2 3, 0 3, 0 1))"));
			Assert.Equal("T 10~1.5 -2 3 -4", GeometryConverter.ScopeGeomFromWkt("LINESTRING (1.5 2, 3 4)", 10));
			Assert.Equal("LINESTRING (1.5 2, 3 4)", GeometryConverter.ScopeGeomToWkt("T 10~1.5 -2 3 -4").Geometry);
		}
	}
}
