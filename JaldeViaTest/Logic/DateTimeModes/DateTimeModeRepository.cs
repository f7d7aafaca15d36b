/*
 * Keeps a fixed, ordered list of date range choices, each with a localized label built from
 * resource strings, and returns the result of GetCopy on stored entries rather than the entries
 * themselves. A shared instance is created lazily on first access, but the public constructor also
 * lets callers build separate instances, each with its own list. GetAllModesCopy reuses the lookup
 * by Id for every entry.
 */
using Common;
using JaldeVia.Test.Models;
using JaldeVia.Test.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldeVia.Test.Logic.DateTimeModes
{
    public class DateTimeModeRepository
    {
        List<DateTimeMode> dateTimeModes;
        static DateTimeModeRepository instance;

        public static DateTimeModeRepository Instance
        {
            get
            {
                // The shared instance is created on the first read only; later reads return that
                // same object.
                if (instance == null)
                {
                    instance = new DateTimeModeRepository();
                }
                return instance;
            }
        }

        public DateTimeModeRepository()
        {
            InitModes();
        }

        /// <summary>
        /// Assigning a new list means a repeated call replaces the entries instead of appending
        /// duplicates; OrderNumber follows insertion order, from 0 up to 10.
        /// </summary>
        public void InitModes()
        {
            dateTimeModes = new List<DateTimeMode>();
            dateTimeModes.Add(new DateTimeMode { Id = Constants.DATE_TIME_MODE_LAST_24H, Description = AppResources.Last + " 24" + AppResources.H, OrderNumber = 0 });
            dateTimeModes.Add(new DateTimeMode { Id = Constants.DATE_TIME_MODE_LAST_48H, Description = AppResources.Last + " 48" + AppResources.H, OrderNumber = 1 });
            dateTimeModes.Add(new DateTimeMode { Id = Constants.DATE_TIME_MODE_LAST_72H, Description = AppResources.Last + " 72" + AppResources.H, OrderNumber = 2 });
            dateTimeModes.Add(new DateTimeMode { Id = Constants.DATE_TIME_MODE_LAST_7_DAYS, Description = AppResources.Last2 + " 7 " + AppResources.Days, OrderNumber = 3 });
            dateTimeModes.Add(new DateTimeMode { Id = Constants.DATE_TIME_MODE_LAST_MONTH, Description = AppResources.LastMonth, OrderNumber = 4 });
            dateTimeModes.Add(new DateTimeMode { Id = Constants.DATE_TIME_MODE_THIS_WEEK, Description = AppResources.ThisWeek, OrderNumber = 5 });
            dateTimeModes.Add(new DateTimeMode { Id = Constants.DATE_TIME_MODE_THIS_MONTH, Description = AppResources.ThisMonth, OrderNumber = 6 });
            dateTimeModes.Add(new DateTimeMode { Id = Constants.DATE_TIME_MODE_YESTERDAY, Description = AppResources.Yesterday, OrderNumber = 7 });
            dateTimeModes.Add(new DateTimeMode { Id = Constants.DATE_TIME_MODE_PREVIOUS_WEEK, Description = AppResources.PreviousWeek, OrderNumber = 8 });
            dateTimeModes.Add(new DateTimeMode { Id = Constants.DATE_TIME_MODE_PREVIOUS_MONTH, Description = AppResources.PreviousMonth, OrderNumber = 9 });
            dateTimeModes.Add(new DateTimeMode { Id = Constants.DATE_TIME_MODE_CUSTOM, Description = AppResources.Custom, OrderNumber = 10 });
        }

        public DateTimeMode GetModeCopyById(Guid id)
        {
            // If two entries shared an Id, only the first would ever be returned.
            var dateTimeMode = dateTimeModes.FirstOrDefault(m => m.Id == id);
            if (dateTimeMode == null)
            {
                // An unknown Id raises a general Exception with the Id in its message instead of
                // returning null.
                throw new Exception(string.Format("Datetime mode '{0}' not found", id));
            }
            return dateTimeMode.GetCopy();
        }

        public List<DateTimeMode> GetAllModesCopy()
        {
            var list = new List<DateTimeMode>();
            foreach (var mode in dateTimeModes)
            {
                // The Id comes from the list itself, so this lookup always finds a match.
                list.Add(GetModeCopyById(mode.Id));
            }
            return list;
        }
    }
}
