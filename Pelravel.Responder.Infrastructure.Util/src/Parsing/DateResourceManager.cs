/*
 * Supplies localized date and time format strings from DateResources in one valid culture. Every
 * property re-evaluates the culture on each access and assigns it to DateResources.Culture just
 * before the lookup, so results follow runtime changes to CultureInfo.CurrentCulture. DateParsing
 * uses ValidCulture for parsing and these patterns for display.
 */
using System.Globalization;

using Pelravel.Responder.Infrastructure.Util.Properties;

namespace Pelravel.Responder.Infrastructure.Util.Parsing;

public static class DateResourceManager
{
    /// <summary>
    /// This is the fallback culture, used whenever the resources have no set for the current
    /// culture.
    /// </summary>
    private static readonly CultureInfo s_defaultCulture = new("en-us");

    private static readonly object s_cultureLock = new();

    /// <summary>
    /// The culture is recomputed on every access rather than cached.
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
    public static string DateTime_MonthDay => GetResourcesValue(() => DateResources.DateTime_MonthDay);
    public static string DateTime_MonthDayWithTime => GetResourcesValue(() => DateResources.DateTime_MonthDayWithTime);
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
        // The culture must be assigned before the lookup runs, because the lookup reads whatever
        // culture was last set on the shared static property.
        lock (s_cultureLock)
        {
            DateResources.Culture = ValidCulture;
            return resourceLookup();
        }
    }

    private static CultureInfo GetValidCulture() =>
        DateResources.ResourceManager.GetResourceSet(CultureInfo.CurrentCulture, true, false) != null ? CultureInfo.CurrentCulture : s_defaultCulture;
}
