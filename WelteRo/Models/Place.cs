/*
 * Describes a place as a Geometry string with an optional Buffer, plus a bounding box, a search
 * box and centre coordinates. GeometryPointPair is built from Geometry and Buffer by
 * GeometryConverter on its first read and then cached, and it is left out of JSON serialisation.
 */
using System;
using System.ComponentModel;
using Common;
using WelteRo.GeometrySupport;
using Newtonsoft.Json;

namespace WelteRo.Models
{
	public class Place : IPlottableEntity
	{
		public System.Guid? User_Id { get; set; }

		public System.Guid Id { get; set; }

		public string Description { get; set; }

		public System.DateTime? UtcLastModified { get; set; }

		public double? DistanceFactor { get; set; }

		public string Geometry { get; set; }

		public double? Buffer { get; set; }

		private GeometryPointPair _geometryPointPair;
		[JsonIgnore]
		public GeometryPointPair GeometryPointPair
		{
			// The cached pair is not rebuilt when Geometry or Buffer change later, so both must be
			// set before the first read. Because the ?? assignment stores whatever the converter
			// returns, a null result is recomputed on every read.
			get { return _geometryPointPair ?? (_geometryPointPair = GeometryConverter.GetGeometryPointPairFromWkt(Geometry, Buffer)); }
		}

		public decimal LeftLongitude { get; set; }

		public decimal TopLatitude { get; set; }

		public decimal RightLongitude { get; set; }

		public decimal BottomLatitude { get; set; }

		public int? PlaceType { get; set; }

		public decimal? CenterLatitude { get; set; }

		public decimal? CenterLongitude { get; set; }

		public decimal? SearchLeftLongitude { get; set; }

		public decimal? SearchTopLatitude { get; set; }

		public decimal? SearchRightLongitude { get; set; }

		public decimal? SearchBottomLatitude { get; set; }

		public int? Speed { get; set; }

		public long? Color { get; set; }
	}
}
