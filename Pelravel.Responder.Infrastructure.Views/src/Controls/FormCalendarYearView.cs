/*
 * Shows the months of the displayed year as abbreviated names in a 4 x 3 grid, with the year as
 * header text and no weekday row. Cells start at DisplayDate reduced by ToYearOnly and advance one
 * month each. A cell is enabled when its year matches the displayed year. Selection and today
 * match on year and month, and prev and next move by one year.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// A FormCalendarYearView represents a custom year view for the <see cref="FormCalendar" />
/// control. A year view represents a 4 x 3 grid of months.
/// </summary>
public class FormCalendarYearView : FormCalendarBaseView
{
    /// <summary>
    /// 4 x 3 gives twelve cells, one per month step.
    /// </summary>
    private const int Columns = 4;
    private const int Rows = 3;

    static FormCalendarYearView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(FormCalendarYearView), 
            new FrameworkPropertyMetadata(typeof(FormCalendarYearView))
        );
    }

    /// <inheritdoc />
    protected override bool HasHeader()
    {
        return false;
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
        var dateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;
        // Month names are the current culture's abbreviations, looked up by month number.
        return dateTimeFormat.GetAbbreviatedMonthName(date.Month);
    }
    
    /// <inheritdoc />
    protected override string GetHeaderDisplay(DateOnly date)
    {
        return date.Year.ToString();
    }

    /// <inheritdoc />
    protected override DateOnly GetFirstButtonDate()
    {
        // When ToYearOnly yields January of the year, the twelve cells run from January to
        // December.
        return DisplayDate.ToYearOnly();
    }

    /// <inheritdoc />
    protected override DateOnly GetNextButtonDate(DateOnly date)
    {
        return date.AddMonthsSafe(1);
    }

    /// <inheritdoc />
    protected override DateOnly GetNextDisplayDate()
    {
        return DisplayDate.ToYearOnly().AddYearsSafe(1);
    }

    /// <inheritdoc />
    protected override DateOnly GetPrevDisplayDate()
    {
        return DisplayDate.ToYearOnly().AddYearsSafe(-1);
    }

    /// <inheritdoc />
    protected override bool AreDatesComparable(DateOnly date1, DateOnly date2)
    {
        // Compares year and month, so a selected day anywhere in a month highlights that month's
        // cell.
        return date1.ToYearMonthOnly().Equals(date2.ToYearMonthOnly());
    }

    /// <inheritdoc />
    protected override bool IsDateInDisplayRange(DateOnly date)
    {
        // Enables a cell only when its ToYearOnly value equals the displayed one, so months from
        // another year would show disabled.
        return date.ToYearOnly().Equals(DisplayDate.ToYearOnly());
    }
}
