using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// A calendar header used in views within a FormCalendar that display a header.
/// </summary>
public class FormCalendarHeader : ContentControl
{
    static FormCalendarHeader()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(FormCalendarHeader), 
            new FrameworkPropertyMetadata(typeof(FormCalendarHeader))
        );
    }

    /// <summary>
    /// Creates a new instance of FormCalendarHeader with a specific <see cref="DayOfWeek"/>.
    /// </summary>
    /// <param name="dayOfWeek">The DayOfWeek to display in the header.</param>
    public FormCalendarHeader(DayOfWeek dayOfWeek)
    {
        var dateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;
        var abbreviatedDayNames = dateTimeFormat.AbbreviatedDayNames;
        Content = abbreviatedDayNames[(int)dayOfWeek];
    }
}
