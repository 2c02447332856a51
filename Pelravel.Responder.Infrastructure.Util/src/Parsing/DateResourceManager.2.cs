/*
 * Hands out localized date and time format patterns from DateResources for a culture that actually
 * has resources. Each property recomputes that culture and writes it into the shared
 * DateResources.Culture right before reading its string, all under one lock. A returned pattern
 * therefore matches the culture in force at the moment of the call, and DateParsing uses both the
 * culture and these patterns.
 */
using System;
using System.Globalization;
using Pelravel.Responder.Infrastructure.Util.Properties;

namespace Pelravel.Responder.Infrastructure.Util.Parsing
{
    public static class DateResourceManager
    {
        /// <summary>
        /// This fallback culture is used whenever the current culture has no resource set of its
        /// own.
        /// </summary>
        private static readonly CultureInfo s_defaultCulture = new CultureInfo("en-us");

        private static readonly object s_cultureLock = new object();

        /// <summary>
        /// The culture is recomputed on every read, so a change to CultureInfo.CurrentCulture takes
        /// effect at once.
        /// </summary>
        public static CultureInfo ValidCulture => GetValidCulture();

        public static string DateTime_24HourTime => GetResourcesValue(() => DateResources.DateTime_24HourTime);

        public static string DateTime_24HourTimeWithSec => GetResourcesValue(() => DateResources.DateTime_24HourTimeWithSec);

        public static string DateTime_DateLongThisWeek => GetResourcesValue(() => DateResources.DateTime_DateLongThisWeek);

        public static string DateTime_DateLongThisWeekWith24Time => GetResourcesValue(() => DateResources.DateTime_DateLongThisWeekWith24Time);

        public static string DateTime_DateLongToday => GetResourcesValue(() => DateResources.DateTime_DateLongToday);

        public static string DateTime_DateLongWithYear => GetResourcesValue(() => DateResources.DateTime_DateLongWithYear);

        public static string DateTime_DateLongWithYearWith24Time => GetResourcesValue(() => DateResources.DateTime_DateLongWithYearWith24Time);

        public static string DateTime_DateShort => GetResourcesValue(() => DateResources.DateTime_DateShort);

        public static string DateTime_MMMYear => GetResourcesValue(() => DateResources.DateTime_MMMYear);

        public static string DateTime_MonthYear => GetResourcesValue(() => DateResources.DateTime_MonthYear);

        public static string DateTime_Timestamp => GetResourcesValue(() => DateResources.DateTime_Timestamp);

        public static string DateTime_TimestampDisplay => GetResourcesValue(() => DateResources.DateTime_TimestampDisplay);

        public static string DateTime_TimestampDisplayWithSeconds => GetResourcesValue(() => DateResources.DateTime_TimestampDisplayWithSeconds);

        public static string DateTime_YearMonth => GetResourcesValue(() => DateResources.DateTime_YearMonth);

        public static string DateTime_TimeWatermark => GetResourcesValue(() => DateResources.DateTime_TimeWatermark);

        public static string DateTime_DateShortWatermark => GetResourcesValue(() => DateResources.DateTime_DateShortWatermark);

        public static string DateTime_TimestampWatermark => GetResourcesValue(() => DateResources.DateTime_TimestampWatermark);

        public static string DateTime_YearMonthWatermark => GetResourcesValue(() => DateResources.DateTime_YearMonthWatermark);

        private static string GetResourcesValue(Func<string> resourceLookup)
        {
            // The lock keeps the set-then-read pair together. Without it, another thread could
            // switch DateResources.Culture between the two steps, and a pattern for the wrong
            // culture would be returned.
            lock (s_cultureLock)
            {
                DateResources.Culture = ValidCulture;
                return resourceLookup();
            }
        }

        private static CultureInfo GetValidCulture()
        {
            // Because tryParents is false, only a resource set for the exact current culture
            // counts. A culture that lacks one falls back to en-us even when its parent culture
            // has resources.
            return DateResources.ResourceManager.GetResourceSet(CultureInfo.CurrentCulture, true, false) == null ? s_defaultCulture : CultureInfo.CurrentCulture;
        }
    }
}
