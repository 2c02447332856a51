using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// A button used by the FormCalendar.
/// </summary>
public class FormCalendarButton : Button
{
    /// <summary>
    /// Defines the <see cref="DateProperty" /> property.
    /// </summary>
    public static readonly DependencyProperty DateProperty = DependencyProperty.Register(
        nameof(Date), 
        typeof(DateOnly), 
        typeof(FormCalendarButton), 
        new PropertyMetadata(DateTime.Today.ToDateOnly())
    );

    /// <summary>
    /// Gets or sets the date associated with the calendar button. 
    /// </summary>
    public DateOnly Date
    {
        get => (DateOnly)GetValue(DateProperty);
        set => SetValue(DateProperty, value);
    }

    /// <summary>
    /// Defines the <see cref="IsTodayProperty" /> property.
    /// </summary>
    public static readonly DependencyProperty IsTodayProperty = DependencyProperty.Register(
        nameof(IsToday), 
        typeof(bool), 
        typeof(FormCalendarButton), 
        new PropertyMetadata(false)
    );

    /// <summary>
    /// Gets or sets whether or not the button date is today.
    /// </summary>
    public bool IsToday
    {
        get => (bool)GetValue(IsTodayProperty);
        set => SetValue(IsTodayProperty, value);
    }

    /// <summary>
    /// Defines the <see cref="IsHighlightedProperty" /> property.
    /// </summary>
    public static readonly DependencyProperty IsHighlightedProperty = DependencyProperty.Register(
        nameof(IsHighlighted), 
        typeof(bool), 
        typeof(FormCalendarButton), 
        new PropertyMetadata(false)
    );

    /// <summary>
    /// Gets or sets whether or not the button is highlighted.
    /// </summary>
    public bool IsHighlighted
    {
        get => (bool)GetValue(IsHighlightedProperty);
        set => SetValue(IsHighlightedProperty, value);
    }

    static FormCalendarButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(FormCalendarButton), 
            new FrameworkPropertyMetadata(typeof(FormCalendarButton))
        );
    }
}
