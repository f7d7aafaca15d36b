/*
 * Describes a user group: logo URL and image bytes, nullable thresholds and rule limits, an
 * optional parent Id, a fuel reporting start time, and fields with a Settings_ prefix. It also
 * holds a currency code and collections of its users and key-value settings.
 */
using System;
using System.Collections.Generic;


namespace WelteRo.Models
{
	public partial class UserGroup
	{
		public System.Guid? User_Id { get; set; }

		public System.Guid Id { get; set; }

		public string Description { get; set; }

		public System.DateTime? UtcLastModified { get; set; }

		public string LogoURL { get; set; }

		/// <summary>
		/// Logo and ReportLogo are raw byte arrays held in the object itself, separate from
		/// LogoURL.
		/// </summary>
		public byte[] Logo { get; set; }

		public byte[] ReportLogo { get; set; }

		public int? OnTimeThreshold { get; set; }

		public int? MaxSecurityRuleCount { get; set; }

		public int? MaxMRMRuleCount { get; set; }

		public int? NonArrivalThreshold { get; set; }

		public int? NoDepartureThreshold { get; set; }

		public int? MaxRuleListenTime { get; set; }

		public int? MaxRuleDuration { get; set; }

		public int? DefaultDepotJobDuration { get; set; }

		public System.Guid? Parent_Id { get; set; }

		public System.DateTime? FuelReportingStartTimestamp { get; set; }

		public System.Nullable<int> Settings_LocationDescriptionFormat { get; set; }

		public System.Nullable<bool> Settings_AutomaticallyProvisionVehicles { get; set; }

		public System.Nullable<int> Settings_DataProviderId { get; set; }

		public string Currency_Code { get; set; }

		public virtual ICollection<User> Users { get; set; }

		public virtual ICollection<UserGroupSetting> Settings { get; set; }
	}
}
