/*
 * Year view: a 4 × 3 grid of twelve consecutive month buttons starting at
 * DisplayDate.ToYearOnly(). The cells are labelled with the current culture's abbreviated month
 * names, the header shows the year, and paging moves one year at a time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls;

public class ResponderCalendarYearView : ResponderCalendarBaseView
{
    private const int Columns = 4;
    private const int Rows = 3;
    
    static ResponderCalendarYearView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponderCalendarYearView), new FrameworkPropertyMetadata(typeof(ResponderCalendarYearView)));
    }

    protected override bool HasHeader()
    {
        return false;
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
        // GetAbbreviatedMonthName takes 1 to 12, which date.Month always is.
        return CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(date.Month);
    }
    protected override string GetHeaderDisplay(DateOnly date)
    {
        return date.Year.ToString();
    }
    protected override DateOnly GetFirstButtonDate()
    {
        return DisplayDate.ToYearOnly();
    }
    protected override DateOnly GetNextButtonDate(DateOnly date)
    {
        return date.AddMonthsSafe(1);
    }
    protected override DateOnly GetNextDisplayDate()
    {
        return DisplayDate.ToYearOnly().AddYearsSafe(1);
    }
    protected override DateOnly GetPrevDisplayDate()
    {
        return DisplayDate.ToYearOnly().AddYearsSafe(-1);
    }
    protected override bool AreDatesComparable(DateOnly date1, DateOnly date2)
    {
        // Compares year and month, so a selected date anywhere in a month highlights that month's
        // cell, and the current month carries the today marker.
        return Equals(date1.ToYearMonthOnly(), date2.ToYearMonthOnly());
    }
    protected override bool IsDateInDisplayRange(DateOnly date)
    {
        // A cell is enabled when its ToYearOnly value equals the displayed one.
        return Equals(date.ToYearOnly(), DisplayDate.ToYearOnly());
    }
}
