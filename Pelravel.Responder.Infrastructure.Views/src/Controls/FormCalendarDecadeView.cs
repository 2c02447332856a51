/*
 * Shows twelve consecutive years in a 4 x 3 grid with no weekday row, starting one year before the
 * decade that contains DisplayDate. The two outer years are shown but disabled. Prev and next move
 * by whole decades, and selection and today match on year alone.
 */
using System;
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// A FormCalendarDecadeView represents a custom decade view for the <see cref="FormCalendar" />
/// control. A decade view represents a 4 x 3 grid of years.
/// </summary>
public class FormCalendarDecadeView : FormCalendarBaseView
{
    /// <summary>
    /// 4 x 3 gives twelve cells: the ten years of the decade plus one on each side.
    /// </summary>
    private const int Columns = 4;

    private const int Rows = 3;

    static FormCalendarDecadeView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(FormCalendarDecadeView), 
            new FrameworkPropertyMetadata(typeof(FormCalendarDecadeView))
        );
    }

    /// <inheritdoc />
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Set after the base call, so every decade view turns the header display off, overwriting
        // any earlier value.
        IsHeaderDisplayEnabled = false;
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
        return date.Year.ToString();
    }

    /// <inheritdoc />
    protected override string GetHeaderDisplay(DateOnly date)
    {
        // The header spans from the decade's first year to nine years later, e.g. 2020 - 2029 when
        // FirstDateInDecade lands in 2020.
        return $"{date.FirstDateInDecade().Year} - {date.FirstDateInDecade().AddYearsSafe(9).Year}";
    }

    /// <inheritdoc />
    protected override DateOnly GetFirstButtonDate()
    {
        // Starting a year early puts the preceding year in the first cell, so with a decade
        // starting in 2020 the cells run from 2019 to 2030.
        return DisplayDate.FirstDateInDecade().AddYearsSafe(-1);
    }

    /// <inheritdoc />
    protected override DateOnly GetNextButtonDate(DateOnly date)
    {
        return date.AddYearsSafe(1);
    }

    /// <inheritdoc />
    protected override DateOnly GetNextDisplayDate()
    {
        // Navigation starts from the decade's first date, so any DisplayDate inside the decade
        // moves to the same next decade.
        return DisplayDate.FirstDateInDecade().AddYearsSafe(10);
    }

    /// <inheritdoc />
    protected override DateOnly GetPrevDisplayDate()
    {
        return DisplayDate.FirstDateInDecade().AddYearsSafe(-10);
    }

    /// <inheritdoc />
    protected override bool AreDatesComparable(DateOnly date1, DateOnly date2)
    {
        return date1.Year.Equals(date2.Year);
    }

    /// <inheritdoc />
    protected override bool IsDateInDisplayRange(DateOnly date)
    {
        // Only the ten decade years pass, so the first and last of the twelve cells (2019 and 2030
        // in the example above) are disabled.
        return date.Year >= DisplayDate.FirstDateInDecade().Year && date.Year <= DisplayDate.FirstDateInDecade().AddYearsSafe(9).Year;
    }
}
