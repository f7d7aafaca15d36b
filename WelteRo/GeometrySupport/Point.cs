/*
 * Stores coordinates as decimal longitude and latitude, so the rectangle check compares exact
 * decimals. A second struct pairs WKT text with a buffer. Casting a double outside decimal range,
 * or NaN, throws OverflowException.
 */
namespace WelteRo.GeometrySupport
{
	public struct Point
	{
		private decimal _longitude;
		private decimal _latitude;

		public Point(double longitude, double latitude)
		{
			this._longitude = (decimal)longitude;
			this._latitude = (decimal)latitude;
		}

		public Point(decimal longitude, decimal latitude)
		{
			this._longitude = longitude;
			this._latitude = latitude;
		}

		public decimal Longitude
		{
			get
			{
				return _longitude;
			}
			set { _longitude = value; }
		}

		public decimal Latitude
		{
			get
			{
				return _latitude;
			}
			set { _latitude = value; }
		}
	}

	public struct WktValueAndBuffer
	{
		public string Geometry { get; set; }
		public double BufferValue { get; set; }
	}

}
