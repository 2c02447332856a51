/*
 * Month view: 6 rows of 7 day buttons under a weekday header row. The 42 consecutive days start at
 * the date FirstDayOfWeek gives for the displayed month. Days from neighbouring months fill the
 * leading and trailing cells but stay disabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls;

public class ResponderCalendarMonthView : ResponderCalendarBaseView
{
    private const int Columns = 7;
    private const int Rows = 6;
            
    static ResponderCalendarMonthView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponderCalendarMonthView), new FrameworkPropertyMetadata(typeof(ResponderCalendarMonthView)));
    }
            
    protected override bool HasHeader()
    {
        return true;
    }
    protected override int GetColumns()
    {
        return Columns;
    }
    protected override int GetRows()
    {
        return Rows;
    }
    protected override string GetButtonDisplay(DateOnly date)
    {
        return date.Day.ToString();
    }
    protected override string GetHeaderDisplay(DateOnly date)
    {
        // The header uses the current culture's year-month pattern, so its wording and order
        // follow the user's locale.
        return date.ToString(CultureInfo.CurrentCulture.DateTimeFormat.YearMonthPattern);
    }
    protected override DateOnly GetFirstButtonDate()
    {
        // The header labels are read from this same start date, so the first column's label is
        // this date's weekday.
        return DisplayDate.ToYearMonthOnly().FirstDayOfWeek();
    }
    protected override DateOnly GetNextButtonDate(DateOnly date)
    {
        return date.AddDaysSafe(1);
    }
    protected override DateOnly GetNextDisplayDate()
    {
        // Paging is done on the ToYearMonthOnly value of DisplayDate, one month each way.
        return DisplayDate.ToYearMonthOnly().AddMonthsSafe(1);
    }
    protected override DateOnly GetPrevDisplayDate()
    {
        return DisplayDate.ToYearMonthOnly().AddMonthsSafe(-1);
    }
    protected override bool AreDatesComparable(DateOnly date1, DateOnly date2)
    {
        // An exact day match, used for both the selected marker and the today marker.
        return Equals(date1, date2);
    }
    protected override bool IsDateInDisplayRange(DateOnly date)
    {
        // Any cell whose year-month differs from the displayed one is disabled.
        return Equals(date.ToYearMonthOnly(), DisplayDate.ToYearMonthOnly());
    }
}
