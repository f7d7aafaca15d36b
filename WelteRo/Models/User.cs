/*
 * Holds a user's profile, contact details, preferences, default map box, role and security group
 * Ids and related objects. It also works out which UTC offset applies at a given moment:
 * GetUtcOffset returns the daylight-saving offset inside the daylight window and the standard
 * UtcOffset otherwise, and CurrentUtcOffSet calls it with the current UTC time.
 */
using System;
using System.Collections.Generic;

namespace WelteRo.Models
{
	public partial class User
	{
		public System.Guid? User_Id { get; set; }

		public System.Guid Id { get; set; }

		public string Description { get; set; }

		public System.Guid? UserGroup_Id { get; set; }

		public string Username { get; set; }

		public string FirstName { get; set; }

		public string Surname { get; set; }

		public string EmailAddress { get; set; }

		public string PhoneHome { get; set; }

		public string PhoneMobile { get; set; }

		public string PhoneOffice { get; set; }

		public System.Nullable<short> UtcOffset { get; set; }

		public System.Nullable<int> TimeZoneId { get; set; }

		public string Language_Code { get; set; }

		public System.Guid? UnitOfMeasureDistance_Id { get; set; }

		public System.Guid? UnitOfMeasureFluid_Id { get; set; }

		public decimal? DefaultTopLatitude { get; set; }

		public decimal? DefaultLeftLongitude { get; set; }

		public decimal? DefaultBottomLatitude { get; set; }

		public decimal? DefaultRightLongitude { get; set; }

		public System.Nullable<short> UtcDaylightSavingOffset { get; set; }

		public System.Nullable<System.DateTimeOffset> UtcDaylightSavingStart { get; set; }

		public System.Nullable<System.DateTimeOffset> UtcDaylightSavingEnd { get; set; }

		public System.DateTime? UtcTermsAndConditionsAcceptDate { get; set; }

		public bool IsUserGroupAdmin { get; set; }

		public System.DateTime? UtcLastModified { get; set; }

		public string Password { get; set; }

		public string PasswordHint { get; set; }

		public IEnumerable<Guid> RoleIds { get; set; }

		public IEnumerable<Guid> SecurityGroupIds { get; set; }

		public virtual UserGroup UserGroup { get; set; }
		public virtual Language Language { get; set; }
		public virtual UnitOfMeasureDistance UnitOfMeasureDistance { get; set; }
		public virtual UnitOfMeasureFluid UnitOfMeasureFluid { get; set; }

		public virtual ICollection<UserSetting> Settings { get; set; }

		/// <summary>
		/// This is evaluated on every read, so its result changes when the clock crosses a
		/// daylight-saving boundary.
		/// </summary>
		public short CurrentUtcOffSet { get { return GetUtcOffset(DateTime.UtcNow); } }

		public short GetUtcOffset(DateTime utcDateTime)
		{
			// All three daylight-saving values must be set, and the time must lie strictly inside
			// the window, so the start and end instants themselves fall back to UtcOffset. For
			// example, with UtcOffset 60 and a daylight offset of 120, a time inside the window
			// returns 120 and a time equal to its start returns 60.
			if (UtcDaylightSavingStart.HasValue && UtcDaylightSavingEnd.HasValue && UtcDaylightSavingOffset.HasValue && utcDateTime > UtcDaylightSavingStart.Value.UtcDateTime && utcDateTime < UtcDaylightSavingEnd.Value.UtcDateTime)
			{
				return UtcDaylightSavingOffset.Value;
			}
			// A null UtcOffset yields 0 through GetValueOrDefault.
			return UtcOffset.GetValueOrDefault();
		}
	}
}
