/*
 * A named group of vehicles with favourite and all-vehicles flags, vehicle counts, an optional
 * minimum-available setting, and Id lists for job categories, security groups and vehicles.
 */
using System;
using System.Collections.Generic;


namespace WelteRo.Models
{
	public partial class VehicleGroup
	{
		public System.Guid? User_Id { get; set; }

		public System.Guid Id { get; set; }

		public string Description { get; set; }

		public bool IsFavourite { get; set; }

		public bool IsAll { get; set; }

		public int VehicleCount { get; set; }

		public System.Nullable<int> VehiclesInMaintenanceCount { get; set; }

		public System.Nullable<int> MinVehiclesAvailableValue { get; set; }

		public System.Nullable<bool> MinVehiclesAvailableIsPercentage { get; set; }

		public System.DateTime? UtcLastModified { get; set; }

		public IEnumerable<Guid> JobCategoryIds { get; set; }

		public IEnumerable<Guid> SecurityGroupIds { get; set; }

		public IEnumerable<Guid> VehicleIds { get; set; }

		/// <summary>
		/// Instance returns this same object, not a copy.
		/// </summary>
		public VehicleGroup Instance => this;
	}
}
