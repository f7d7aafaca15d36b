/*
 * Snaps a DateTime to the start or end of an hour, day, week or month, keeping its Kind, and
 * converts between UTC and the user's time. When UseBrowserTimeZone is true, conversion uses the
 * device time zone. Otherwise it uses the user's own offset from UserSettings, which needs a
 * loaded user.
 */
using System;
using System.Threading;

namespace JaldeVia.Test.Logic
{
	public static class TimeExtensions
	{
		public static DateTime StartOfWeek(this DateTime dt)
		{
			// Steps back one day at a time until the current culture's first day of week. For a
			// Wednesday with Monday as the first day, that takes two steps.
			while (dt.DayOfWeek != Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek)
			{
				dt = dt.AddDays(-1);
			}

			return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, dt.Kind);
		}

		public static DateTime StartOfMonth(this DateTime dt)
		{
			return new DateTime(dt.Year, dt.Month, 1, 0, 0, 0, dt.Kind);
		}

		public static DateTime StartOfDay(this DateTime dt)
		{
			return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, dt.Kind);
		}

		public static DateTime StartOfHour(this DateTime dt)
		{
			return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 0, 0, dt.Kind);
		}

		public static DateTime EndOfDay(this DateTime dt)
		{
			var end = dt.StartOfDay();
			end = end.AddDays(1);
			// Next midnight less 3 ms, so any day ends at 23:59:59.997.
			return end.AddMilliseconds(-3);
		}

		public static DateTime EndOfWeek(this DateTime dt)
		{
			// Unlike EndOfDay, the week and month ends are the next period's midnight start, not a
			// moment before it.
			return dt.StartOfWeek().AddDays(7);
		}

		public static DateTime EndOfMonth(this DateTime dt)
		{
			return dt.StartOfMonth().AddMonths(1);
		}

		public static DateTime ToUserDateTime(this DateTime dateTime)
		{
			if (!UserSettings.Instance.UseBrowserTimeZone)
			{
				return dateTime.ToZenmeFenLocalDateTime();
			}

			return dateTime.ToLocalTime();
		}

		public static DateTime ToUniversalDateTime(this DateTime dateTime)
		{
			if (!UserSettings.Instance.UseBrowserTimeZone)
			{
				return dateTime.ToZenmeFenUniversalDateTime();
			}

			return dateTime.ToUniversalTime();
		}

		public static string ToUserDateTimeString(this DateTime dateTime, string dateFormat)
		{
			return dateTime.ToUserDateTime().ToString(dateFormat);
		}

		public static DateTime ToZenmeFenLocalDateTime(this DateTime utcDateTime)
		{
			utcDateTime = DateTime.SpecifyKind(utcDateTime, DateTimeKind.Utc);
			int offsetMinutes = UserSettings.Instance.GetUtcOffset(utcDateTime);
			// The input is treated as UTC whatever its Kind. With an offset of 120 minutes, 10:00
			// becomes 12:00 marked Local.
			return DateTime.SpecifyKind(utcDateTime.Add(TimeSpan.FromMinutes(offsetMinutes)), DateTimeKind.Local);
		}

		public static DateTime ToZenmeFenUniversalDateTime(this DateTime localDateTime)
		{
			localDateTime = DateTime.SpecifyKind(localDateTime, DateTimeKind.Local);
			// Looks up the offset for this instant (the user's time less the user's offset, not the
			// device's), so a seasonal change in the offset is applied at the right moment.
			var userTimeAsUtc = DateTime.SpecifyKind(localDateTime, DateTimeKind.Utc);
			int offsetMinutes = UserSettings.Instance.GetUtcOffset(userTimeAsUtc.AddMinutes(-UserSettings.Instance.GetUtcOffset(userTimeAsUtc)));
			// With a user time of 12:00 and an offset of 120, the lookup is made at 10:00 and the
			// result is 10:00 UTC.
			return DateTime.SpecifyKind(localDateTime.Subtract(TimeSpan.FromMinutes(offsetMinutes)), DateTimeKind.Utc);
		}
	}
}
