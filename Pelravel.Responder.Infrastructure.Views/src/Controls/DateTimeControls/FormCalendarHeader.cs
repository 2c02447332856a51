/*
 * A weekday label cell for the month view's header row, showing the current culture's abbreviated
 * day name.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls;

public class FormCalendarHeader : ContentControl
{
    static FormCalendarHeader()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(FormCalendarHeader), new FrameworkPropertyMetadata(typeof(FormCalendarHeader)));
    }
    
    public FormCalendarHeader(DayOfWeek dayOfWeek)
    {
        var abbrevs = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;
        
        // DayOfWeek values run from Sunday = 0 to Saturday = 6, which is the index order of
        // AbbreviatedDayNames.
        Content = abbrevs[(int) dayOfWeek];
    }
}
