/*
 * Loads one statistic series from the server for the selected date range and filters, and fills
 * the current statistic with value and label entries. The range length picks both the bucket size
 * sent to the server and the label format. IsLoading brackets the work.
 */
using WelteRo.ApiAccess;
using WelteRo.Models;
using JaldeVia.Test.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JaldeVia.Test.Logic;
using Common;

namespace JaldeVia.Test.Logic.Statistics
{
	public class StatisticsResolver
	{
		public async Task Resolve(FactStatisticProperties properties)
		{
			// This runs before the try block, so the old values are gone even if the request below
			// fails.
			properties.CurrentStatistic.ClearValues();

			var stopWatch = System.Diagnostics.Stopwatch.StartNew();
			try
			{
				properties.CurrentStatistic.IsLoading = true;

				TimeSpan span = properties.DateTimeMode.DateTimeRange.DateEnd - properties.DateTimeMode.DateTimeRange.DateStart;

				string granularity = "";
				string dateFormat = "";
				// The bucket size comes from the range length in days: 1 day gives Hourly, 7 days
				// gives Daily and 90 days gives Monthly.
				if (span.TotalDays < 2)
				{
					granularity = "Hourly";
					dateFormat = Constants.StatisticsHourlyFormat;
				}
				else if (span.TotalDays >= 2 && span.TotalDays < 32)
				{
					granularity = "Daily";
					dateFormat = Constants.StatisticsDailyFormat;
				}
				else if (span.TotalDays >= 32 && span.TotalDays < 360)
				{
					granularity = "Monthly";
					dateFormat = Constants.StatisticsMonthlyFormat;
				}

				GetStatisticsParameters filter = new GetStatisticsParameters()
				{
					StatisticsType = properties.CurrentStatistic.DbCode,
					Granularity = granularity,
					UtcDateStart = properties.DateTimeMode.DateTimeRange.DateStart,
					UtcDateEnd = properties.DateTimeMode.DateTimeRange.DateEnd,
					Vehicle_Id = properties.SelectedVehicle?.Id,
					VehicleGroup_Id = properties.SelectedVehicleGroup?.Id,
					Place_Id = properties.SelectedPlace?.Id,
					PlaceGroup_Id = properties.SelectedPlaceGroup?.Id
				};


				List<StatisticsEntry> list = await WelteRoClient.Instance.PostGetList<GetStatisticsParameters, StatisticsEntry>("Statistics", filter);

				for (int i = 0; i < list.Count; i++)
				{
					// OrderNumber keeps the position in the server's list, and the label is the
					// entry time converted to the user's time zone.
					properties.CurrentStatistic.TempEntries.Add(new StatisticEntry()
					{
						Value = list[i].Value,
						Label = list[i].DateTime.ToUserDateTimeString(dateFormat),
						OrderNumber = i
					});
				}

				properties.CurrentStatistic.SortEntries();
				stopWatch.Stop();
			}
			finally
			{
				// This runs on failure too, so the flag is reset while the exception still reaches
				// the caller.
				properties.CurrentStatistic.IsLoading = false;
			}
		}
	}
}
