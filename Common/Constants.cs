/*
 * Holds app-wide configuration values as public static fields: API and login endpoints for live
 * and staging, Guid identifiers for fact, statistic, entity, mode, browser-item, event and
 * date-range types, date format strings, settings keys and output signal names. None of the fields
 * are const or readonly, so any code can reassign them at run time. Several initializers read
 * fields declared earlier, and static fields are initialized in textual order, so that order
 * matters. ExceptionsFilter turns the AllExceptions list into a filter expression each time it is
 * read.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Each Guid field is parsed from its string when the type is first used, so a malformed
    /// literal throws FormatException, which surfaces as TypeInitializationException on the first
    /// access to any member.
    /// </summary>
    public static class Constants
    {
        #region Config

            // Use telephone region settings to format dates
            public static bool UsePhoneLocale = false;

            /// <summary>
            /// Live and staging variants sit side by side for the API address, the token endpoint
            /// and the environment id below.
            /// </summary>
            public static string LIVE_API_ADDRESS = "https://live.mzoneweb.net/zenmefen62.api";
            public static string STAGING_API_ADDRESS = "https://stg.mzoneweb.net/zenmefen62.api";
            public static string LIVE_LOGIN_ADDRESS = "https://login.mzoneweb.net/connect/token";
            public static string STAGING_LOGIN_ADDRESS = "https://login-stg.mzoneweb.net/connect/token";
            public static string CLIENT_ID = "YOUR_CLIENT_ID";
            public static Guid LIVE_ENVIRONMENT_ID = new Guid("CFB5D424-DFBA-4A66-8B36-4512E0D038C6");
            public static Guid STAGING_ENVIRONMENT_ID = new Guid("5E2B1AA5-CB77-40EB-961D-5E94229A5D23");

            // MyDrive FactTypes
            public static Guid VEHICLE_GROUP_FACT_TRIPS = new Guid("1FC9683A-44A9-4394-AC0D-2789371081AF");
            /// <summary>
            /// Guids compare by value, so each field equals any Guid parsed from the same text
            /// regardless of letter case.
            /// </summary>
            public static Guid VEHICLE_GROUP_FACT_ALERTS = new Guid("C0110450-FE6A-4E6C-98D6-BADF3AAF164C");
            public static Guid VEHICLE_GROUP_FACT_EXCEPTIONS = new Guid("C12655CA-1077-4A25-9680-C5E21F7C6544");
            public static Guid VEHICLE_GROUP_FACT_DRIVING = new Guid("66A92FC1-4BDE-4F8A-A87F-E2C72EEAE81F");
            public static Guid VEHICLE_GROUP_FACT_PLACE_ENTRY_EXITS = new Guid("81850EE1-CB63-4AB5-BC46-AD9D8D0980DF");
            public static Guid VEHICLE_GROUP_FACT_LAST_KNOWN_POSITION = new Guid("9C3D126F-2BA1-46DE-9EFC-7BC2823E19AB");
            public static Guid VEHICLE_GROUP_FACT_NOTIFICATIONS_UNREAD_ANYTIME = new Guid("54E87EF0-6CC4-46A7-AEBF-2D066C835AF0");
            public static Guid VEHICLE_GROUP_FACT_STATISTICS = new Guid("522AB048-503F-41A5-B5F3-595223D1FDB8");

            /// <summary>
            /// The braced form is accepted by the Guid constructor and gives the same value as the
            /// plain hyphenated form used elsewhere.
            /// </summary>
            public static Guid VEHICLE_FACT_UNIT_CONTROLLER = new Guid("{D03CBC3F-C856-4619-807A-4EE4D2AC4D48}");

            public static Guid FINDER_TARGET_FACTS_PAGE = new Guid("61A7FB65-63EC-4F30-8020-B7784EA68A04");

            public static Guid FINDER_TARGET_STATISTICS_PAGE = new Guid("7CB3F5A8-3F4A-4EAE-B39A-45B92D943257");

            
            // MyDrive StatisticTypes
            public static Guid STATISTIC_TRIP_COUNT = new Guid("15C02C71-106D-4D0F-BD48-597C36045F90");
            public static Guid STATISTIC_TIME_TRAVELED = new Guid("4E8ED43E-A05E-4CE9-B0BB-474B89EC97DB");
            public static Guid STATISTIC_TIME_AVERAGE = new Guid("5E02C0ED-12E9-403B-AAB1-B5C1FAE94783");

            public static Guid STATISTIC_ALERTS_COUNT = new Guid("3C1AAB78-4FCB-4925-A7AC-4F5DFEF0C82E");

            public static Guid STATISTIC_PLACE_ENTRY_EXITS_COUNT = new Guid("BD99FDCE-5665-414E-8016-47F86C90BF45");

            public static Guid STATISTIC_EXCEPTIONS_COUNT = new Guid("F1304B99-3C12-4BFE-8A4A-0AED06BE4DA7");

            public static Guid STATISTIC_TRIP_DISTANCE = new Guid("2D0BAA72-DADF-4FCB-B846-8717477008F5");
            public static Guid STATISTIC_TRIP_DISTANCE_AVERAGE = new Guid("BD72891A-A7B5-4FF9-909E-DD25E31B7D83");
            
            // MyDrive PlaceFactTypes
            public static Guid PLACE_FACT_ENTRY_EXITS = new Guid("4B40DF65-252E-439A-8B09-92538F517F75");
            public static Guid PLACE_FACT_PLOT = new Guid("DFA63A3C-0C26-435E-8A79-1D8576E25E8C");
        
            // MyDrive EntityAreaIds
            public static Guid ENTITY_TRIP = new Guid("A4C50206-47D1-4C4F-973C-BC9761077E47");
            public static Guid ENTITY_VEHICLE = new Guid("D993A735-30BA-450E-89AA-0266060B5B04");
            public static Guid ENTITY_ALERT = new Guid("CB1F4BE1-0684-4B3D-85B3-D108BB81B64E");
            public static Guid ENTITY_EXCEPTION = new Guid("1B90DED2-5AFB-4991-A569-89C8E8F59E08");
            public static Guid ENTITY_PLACE = new Guid("09267333-9693-4B9B-B589-9CED13F04531");
            
            // FACT Mode Types
            public static Guid FACT_MODE_SINGLE_VEHICLE = new Guid("DCA7AC40-A129-464A-8AFA-C4D79230E459");
            public static Guid FACT_MODE_VEHICLE_GROUP = new Guid("DB2040A1-CE4C-4A27-8CCF-8017252AB6B3");
            public static Guid FACT_MODE_SINGLE_PLACE = new Guid("D4699540-F23B-4E75-99BC-D2FD63264350");
            public static Guid FACT_MODE_PLACE_GROUP = new Guid("535FEE10-19DC-49D0-A137-98AD0BA0911B");

            // Browser Item Type Ids
            public static Guid BROWSER_ITEM_VEHICLES = new Guid("A4567B37-2E46-4115-A002-F4E7BD483873");
            public static Guid BROWSER_ITEM_PLACES = new Guid("7886F87F-1B3B-45EC-9A50-2896B2CC5E8D");

            // Important EventTypes
            public static Guid EventTypeTripStartup = new Guid("C8EE5137-9A4B-4192-B7FC-C15970C0EE22");
            public static Guid EventTypeTripShutdown = new Guid("552529B5-F1A0-4588-921D-A9E56209E06D");

            // Types of alerts
            public static Guid EventTypeIdAccidentEvent = new Guid("865D4471-FB2E-425D-863A-2BB66507721B");
            /// <summary>
            /// These eight ids make up the Exceptions list below, in this order.
            /// </summary>
            public static Guid EventTypeIdSpeedingEvent = new Guid("C3631253-8405-4979-9397-1597D35B8055");
            public static Guid EventTypeIdHarshBrakingEvent = new Guid("EA2D9B8F-2E89-4A67-B2F7-3C5197B240CB");
            public static Guid EventTypeIdExcessiveIdleEvent = new Guid("BB057459-C691-4453-95CF-4535D318A97F");
            public static Guid EventTypeIdExcessiveAccelerationEvent = new Guid("857C594D-9664-484B-AF73-85B1A43C1F0C");
            public static Guid EventTypeIdExcessiveRpmEvent = new Guid("F2F2FE82-8EB8-41B1-8610-8AD6C66C1AAF");
            public static Guid EventTypeIdRecklessDrivingEvent = new Guid("79837D7E-4194-4F1D-9CEF-5F3B2BF05AF6");
            public static Guid EventTypeIdExcessiveFreewheelingEvent = new Guid("7D1BBD95-19FD-4910-B952-205F366CA8C0");
        //EXCEPTIONS
        public static Guid EventTypeIdDriverBehaviourAcceleration = new Guid("F4117043-F3C9-4986-B840-D374ECA8D2C4");
        /// <summary>
        /// These ten ids make up DriverBehaviourExceptions, and through it AllExceptions and
        /// ExceptionsFilter.
        /// </summary>
        public static Guid EventTypeIdDriverBehaviourAccident = new Guid("F4117043-F3C9-4986-B840-D374ECA8D2C8");
        public static Guid EventTypeIdDriverBehaviourCornering = new Guid("F4117043-F3C9-4986-B840-D374ECA8D2C6");
        public static Guid EventTypeIdDriverBehaviourExcessiveBraking = new Guid("F4117043-F3C9-4986-B840-D374ECA8D2C5");
        public static Guid EventTypeIdDriverBehaviourExcessiveIdle = new Guid("F4117043-F3C9-4986-B840-D374ECA8D2C2");
        public static Guid EventTypeIdDriverBehaviourExcessiveRpm = new Guid("F4117043-F3C9-4986-B840-D374ECA8D2C1");
        public static Guid EventTypeIdDriverBehaviourFreeWheeling = new Guid("F4117043-F3C9-4986-B840-D374ECA8D2C3");
        public static Guid EventTypeIdDriverBehaviourLaneChange = new Guid("F4117043-F3C9-4986-B840-D374ECA8D2C9");
        public static Guid EventTypeIdDriverBehaviourSpeeding = new Guid("F4117043-F3C9-4986-B840-D374ECA8D2C0");
        public static Guid EventTypeIdDriverBehaviourSwerving = new Guid("F4117043-F3C9-4986-B840-D374ECA8D2C7");
        
        /// <summary>
        /// All event types of Exception category
        /// </summary>
        public static List<Guid> Exceptions = new List<Guid>
        {
            EventTypeIdAccidentEvent,
            EventTypeIdSpeedingEvent,
            EventTypeIdHarshBrakingEvent,
            EventTypeIdExcessiveIdleEvent,
            EventTypeIdExcessiveAccelerationEvent,
            EventTypeIdExcessiveRpmEvent,
            EventTypeIdRecklessDrivingEvent,
            EventTypeIdExcessiveFreewheelingEvent
        };

        /// <summary>
        /// Built from the ten driver behaviour ids in declaration order; because those fields are
        /// declared above, they are already set here, whereas a list placed before them would hold
        /// Guid.Empty entries.
        /// </summary>
        public static List<Guid> DriverBehaviourExceptions = new List<Guid>
        {
            EventTypeIdDriverBehaviourAcceleration,
            EventTypeIdDriverBehaviourAccident,
            EventTypeIdDriverBehaviourCornering,
            EventTypeIdDriverBehaviourExcessiveBraking,
            EventTypeIdDriverBehaviourExcessiveIdle,
            EventTypeIdDriverBehaviourExcessiveRpm,
            EventTypeIdDriverBehaviourFreeWheeling,
            EventTypeIdDriverBehaviourLaneChange,
            EventTypeIdDriverBehaviourSpeeding,
            EventTypeIdDriverBehaviourSwerving
        };

            /// <summary>
            /// A separate List copied from DriverBehaviourExceptions during type initialization, so
            /// later changes to either list do not reach the other. It must stay below
            /// DriverBehaviourExceptions, because above it the source would still be null and the
            /// List constructor would throw ArgumentNullException.
            /// </summary>
            public static List<Guid> AllExceptions = new List<Guid>(DriverBehaviourExceptions);

        // Statistic constants
            public static long TotalStatisticsCount = 4;

        // Date/time formats
            public static string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
            /// <summary>
            /// Custom DateTime patterns: HH is the 24-hour clock and mm is minutes, while MM is the
            /// month number.
            /// </summary>
            public static string DateFormat = "yyyy-MM-dd";
            public static string TimeFormat = "HH:mm:ss";
            public static string ShortTimeFormat = "HH:mm";
            
            /// <summary>
            /// Hourly labels show only the time, daily labels show month and day, and monthly
            /// labels show year and month, so hourly labels repeat across days and daily labels
            /// repeat across years.
            /// </summary>
            public static string StatisticsHourlyFormat = "HH:mm";
            /// <summary>
            /// MMM gives the month abbreviation of the formatting culture, so this label changes
            /// with the culture, unlike the purely numeric patterns.
            /// </summary>
            public static string StatisticsDailyFormat = "MMM-dd";
            public static string StatisticsMonthlyFormat = "yyyy-MM";

            /// <summary>
            /// Wraps a pattern in a composite format item, giving "{0:yyyy-MM-dd HH:mm:ss}" here.
            /// These initializers read the fields above, so they must stay below them; otherwise
            /// the null pattern would concatenate as empty and yield "{0:}".
            /// </summary>
            public static string XamlDateTimeFormat = "{0:" + DateTimeFormat + "}";
            public static string XamlDateFormat = "{0:" + DateFormat + "}";
            public static string XamlTimeFormat = "{0:" + TimeFormat + "}";
            public static string XamlShortTimeFormat = "{0:" + ShortTimeFormat + "}"; 

        // Statistic type constants   
            public static string StatisticsTypeActiveTrips = "NumberOfActiveTrips";
            public static string StatisticsTypeAlertCount = "NumberOfAlerts";
            public static string StatisticsTypeGeofenceCount = "NumberOfPlaceEntryExits";
            public static string StatisticsTypeExceptionCount = "NumberOfExceptions";

        // Test unit Vehicle Id
            public static Guid TestUnitVehicleId = new Guid("5F728E8C-F979-434C-BFF3-1C556072D64F");

        // DATE TIME MODES
            public static Guid DATE_TIME_MODE_LAST_24H = new Guid("B2F20D71-D4A4-4A65-BB48-C1B416465914");
            public static Guid DATE_TIME_MODE_LAST_48H = new Guid("D579FB78-235B-4BC5-93E5-16B34B6DDB59");
            public static Guid DATE_TIME_MODE_LAST_72H = new Guid("5AA7012A-16C8-4DD5-A80F-0BDA290D9AF0");
            public static Guid DATE_TIME_MODE_LAST_7_DAYS = new Guid("A34B59C4-338B-413F-A01C-7865CA8D4041");
            public static Guid DATE_TIME_MODE_LAST_14_DAYS = new Guid("0EFD8760-613F-4A3F-88DB-2C70FBD4AD6D");
            public static Guid DATE_TIME_MODE_LAST_MONTH = new Guid("9528A27A-EA2A-4205-B781-F7C69B556309");
            public static Guid DATE_TIME_MODE_THIS_MONTH = new Guid("759DEB29-33EB-46C9-AE57-DA81BE9D3247");
            public static Guid DATE_TIME_MODE_THIS_WEEK = new Guid("E578114A-97A3-4B28-AFED-951FF73DF062");
            public static Guid DATE_TIME_MODE_YESTERDAY = new Guid("25F2C2A6-57FD-4518-B33F-97A4621534E4");
            public static Guid DATE_TIME_MODE_PREVIOUS_WEEK = new Guid("07D03671-F843-4FBD-9572-E80352F39477");
            public static Guid DATE_TIME_MODE_PREVIOUS_MONTH = new Guid("88D6D1FE-6FDF-4CCA-B627-FC4242B4BDD5");
            public static Guid DATE_TIME_MODE_CUSTOM = new Guid("B71A7C30-3E6F-4E6A-829A-37295A2B8CCE");

            /// <summary>
            /// Rebuilt from AllExceptions on every read, so changes to that list at run time are
            /// reflected. Each id becomes an equality test, and the tests are joined with " or ";
            /// two ids a and b give "eventType_Id eq a or eventType_Id eq b". An empty list gives
            /// an empty string, not null.
            /// </summary>
            public static string ExceptionsFilter
            {
                get
                {
                    string filter = string.Empty;

                    for (int i = 0; i < AllExceptions.Count; i++)
                    {
                        // Concatenating a Guid uses its default ToString, the lowercase hyphenated
                        // form with no braces or quotes.
                        filter += "eventType_Id eq " + AllExceptions[i];
                        // The separator is skipped after the last id so the expression does not
                        // end with a dangling or.
                        if (i < AllExceptions.Count - 1)
                        {
                            filter += " or ";
                        }
                    }

                    return filter;
                }
            }

        #endregion

        // Settings
        public static string SETTING_TOKEN_RESPONSE_JSON = "TOKEN_RESPONSE_JSON";
        public static string SETTING_MAIN_MAP_CONTENTS = "MAIN_MAP_CONTENTS";
        public static string SETTING_LAST_ENVIRONMENT_ID = "LAST_ENVIRONMENT_ID";
        public static string SETTING_THEME_JSON = "THEME_JSON";
        public static string SETTING_USERGROUP_LOGO = "USERGROUP_LOGO";

        // Output signals
        public static string OUTPUT_SIGNAL_NORMAL = "Normal";
        public static string OUTPUT_SIGNAL_OFF = "Off";
    }
}
