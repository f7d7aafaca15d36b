/*
 * A named group of places with its place count and last-modified time.
 */
using System;


namespace WelteRo.Models
{
	public partial class PlaceGroup
	{
		public System.Guid Id { get; set; }

		public string Description { get; set; }

		public int PlaceCount { get; set; }

		public System.DateTime? UtcLastModified { get; set; }
	}
}
