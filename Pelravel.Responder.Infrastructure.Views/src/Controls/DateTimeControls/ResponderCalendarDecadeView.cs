/*
 * Decade view: a 4 × 3 grid of year buttons with no weekday header. It runs from one year before
 * the decade to one year after it, with the outer two cells disabled, and pages ten years at a
 * time.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls;

public class ResponderCalendarDecadeView : ResponderCalendarBaseView
{
    private const int Columns = 4;
    private const int Rows = 3;
    
    static ResponderCalendarDecadeView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponderCalendarDecadeView), new FrameworkPropertyMetadata(typeof(ResponderCalendarDecadeView)));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Set after the base template setup, so the decade header text stays hidden for this view.
        IsHeaderDisplayEnabled = false;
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
        return date.Year.ToString();
    }
    protected override string GetHeaderDisplay(DateOnly date)
    {
        // The header range spans nine years past the start; a decade starting at 2020 reads "2020
        // - 2029".
        return $"{date.FirstDateInDecade().Year} - {date.FirstDateInDecade().AddYearsSafe(9).Year}";
    }
    protected override DateOnly GetFirstButtonDate()
    {
        // If FirstDateInDecade gives 2020, the twelve cells are 2019 through 2030.
        // IsDateInDisplayRange enables only 2020 to 2029.
        return DisplayDate.FirstDateInDecade().AddYearsSafe(-1);
    }
    protected override DateOnly GetNextButtonDate(DateOnly date)
    {
        return date.AddYearsSafe(1);
    }
    protected override DateOnly GetNextDisplayDate()
    {
        // Paging moves from the decade start: 2020 goes to 2030 here and to 2010 in
        // GetPrevDisplayDate.
        return DisplayDate.FirstDateInDecade().AddYearsSafe(10);
    }
    protected override DateOnly GetPrevDisplayDate()
    {
        return DisplayDate.FirstDateInDecade().AddYearsSafe(-10);
    }
    protected override bool AreDatesComparable(DateOnly date1, DateOnly date2)
    {
        // Matches on the year alone, so a selected date anywhere in a year highlights that year's
        // cell.
        return Equals(date1.Year, date2.Year);
    }
    protected override bool IsDateInDisplayRange(DateOnly date)
    {
        return date.Year >= DisplayDate.FirstDateInDecade().Year && date.Year <= DisplayDate.FirstDateInDecade().AddYearsSafe(9).Year;
    }
}
