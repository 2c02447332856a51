/*
 * Shows a month as 6 rows of 7 consecutive days beneath a row of abbreviated day names, 42 cells
 * in all. The first cell is the date FirstDayOfWeek gives for the displayed month. Days of
 * neighbouring months fill the leading and trailing cells and are disabled. Selection and today
 * match on the exact date, and prev and next move by one month.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// A FormCalendarMonthView represents a custom month view for the <see cref="FormCalendar" />
/// control.
/// </summary>
public class FormCalendarMonthView : FormCalendarBaseView
{
    /// <summary>
    /// Six weeks of seven days leave room for a month that starts late in a week and spans parts of
    /// six weeks.
    /// </summary>
    private const int Columns = 7;
    private const int Rows = 6;

    static FormCalendarMonthView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(FormCalendarMonthView), 
            new FrameworkPropertyMetadata(typeof(FormCalendarMonthView))
        );
    }

    /// <inheritdoc />
    protected override bool HasHeader()
    {
        // Enables the weekday header row that the base view adds above the days.
        return true;
    }

    /// <inheritdoc />
    protected override int GetColumns()
    {
        return Columns;
    }

    /// <inheritdoc />
    protected override int GetRows()
    {
        return Rows;
    }

    /// <inheritdoc />
    protected override string GetButtonDisplay(DateOnly date)
    {
        return date.Day.ToString();
    }

    /// <inheritdoc />
    protected override string GetHeaderDisplay(DateOnly date)
    {
        // The header text follows the current culture's year-month pattern.
        return date.ToString(CultureInfo.CurrentCulture.DateTimeFormat.YearMonthPattern);
    }

    /// <inheritdoc />
    protected override DateOnly GetFirstButtonDate()
    {
        // This date also decides which weekday the header row starts with, because the base view
        // derives the day names from it.
        return DisplayDate.ToYearMonthOnly().FirstDayOfWeek();
    }

    /// <inheritdoc />
    protected override DateOnly GetNextButtonDate(DateOnly date)
    {
        // One day per cell, so the 42 cells cover six consecutive weeks.
        return date.AddDaysSafe(1);
    }

    /// <inheritdoc />
    protected override DateOnly GetNextDisplayDate()
    {
        // Navigation starts from ToYearMonthOnly of DisplayDate rather than DisplayDate itself, so
        // the day within the month does not affect the step.
        return DisplayDate.ToYearMonthOnly().AddMonthsSafe(1);
    }

    /// <inheritdoc />
    protected override DateOnly GetPrevDisplayDate()
    {
        return DisplayDate.ToYearMonthOnly().AddMonthsSafe(-1);
    }

    /// <inheritdoc />
    protected override bool AreDatesComparable(DateOnly date1, DateOnly date2)
    {
        return date1.Equals(date2);
    }

    /// <inheritdoc />
    protected override bool IsDateInDisplayRange(DateOnly date)
    {
        // Only days whose year and month match the displayed month are enabled.
        return date.ToYearMonthOnly().Equals(DisplayDate.ToYearMonthOnly());
    }
}
