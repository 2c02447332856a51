/*
 * A WPF control that holds a nullable time of day and changes it through hour and minute buttons
 * found by name in its control template. Each click adds or subtracts one unit. The result wraps
 * to the other end of its range, and seconds are reset to zero. Every change to Time raises
 * TimeChanged, whether it comes from code, a binding or the buttons.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class FormTimePicker : Control
{
    public static readonly DependencyProperty TimeProperty = DependencyProperty.Register("Time",
        typeof(TimeSpan?),
        typeof(FormTimePicker),
        new PropertyMetadata(default(TimeSpan?), OnTimeChanged));

    static FormTimePicker()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(FormTimePicker), new FrameworkPropertyMetadata(typeof(FormTimePicker)));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Each template part is optional. If a part is missing or is not a RepeatButton, that step
        // simply gets no handler.
        if (Template.FindName("PART_HourUp", this) is RepeatButton hourUp)
        {
            hourUp.Click += HourUpOnClick;
        }
        if (Template.FindName("PART_HourDown", this) is RepeatButton hourDown)
        {
            hourDown.Click += HourDownOnClick;
        }
        if (Template.FindName("PART_MinUp", this) is RepeatButton minUp)
        {
            minUp.Click += MinUpOnClick;
        }
        if (Template.FindName("PART_MinDown", this) is RepeatButton minDown)
        {
            minDown.Click += MinDownOnClick;
        }
    }

    private void HourUpOnClick(object sender, RoutedEventArgs e)
    {
        IncrementHour(1);
    }

    private void HourDownOnClick(object sender, RoutedEventArgs e)
    {
        IncrementHour(-1);
    }

    private void MinUpOnClick(object sender, RoutedEventArgs e)
    {
        IncrementMinute(1);
    }

    private void MinDownOnClick(object sender, RoutedEventArgs e)
    {
        IncrementMinute(-1);
    }

    /// <summary>
    /// This wraps instead of clamping: 23 + 1 = 24, which becomes 0, and 0 - 1 becomes 23. Minutes
    /// are kept. Only one wrap is applied, so a step of 30 from hour 5 gives 35, which becomes 0
    /// and not 11.
    /// </summary>
    public void IncrementHour(int value)
    {
        EnsureValidTime();
        var inputedValue = Time!.Value.Hours + value;
        var finalValue = CoerceValue(inputedValue, 0, 23);

        Time = new TimeSpan(finalValue, Time.Value.Minutes, 0);
    }

    /// <summary>
    /// Minutes wrap without carrying into the hour, so 10:59 plus one gives 10:00 and not 11:00.
    /// </summary>
    public void IncrementMinute(int value)
    {
        EnsureValidTime();
        var inputedValue = Time!.Value.Minutes + value;
        var finalValue = CoerceValue(inputedValue, 0, 59);

        Time = new TimeSpan(Time.Value.Hours, finalValue, 0);
    }

    /// <summary>
    /// A value outside the range jumps to the opposite bound, not the nearest one. A value above
    /// max returns min, and a value below min returns max.
    /// </summary>
    private int CoerceValue(int value, int min, int max)
    {
        if (value > max)
        {
            value = min;
        }
        else if (value < min)
        {
            value = max;
        }

        return value;
    }

    /// <summary>
    /// A null Time is first set to 00:00, so the first step on an empty picker starts from
    /// midnight. For example, hour down gives 23:00. This assignment raises TimeChanged on its own,
    /// before the stepped value is written.
    /// </summary>
    private void EnsureValidTime()
    {
        var time = Time ?? TimeSpan.Zero;
        Time ??= time;
    }

    private static void OnTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((FormTimePicker)d).OnTimeChanged();
    }

    public event EventHandler? TimeChanged;

    private void OnTimeChanged()
    {
        TimeChanged?.Invoke(this, EventArgs.Empty);
    }

    public TimeSpan? Time
    {
        get => (TimeSpan?)GetValue(TimeProperty);
        set => SetValue(TimeProperty, value);
    }

    public void Reset()
    {
        // Reset gives 00:00, not null, so the picker never returns to the empty state this way.
        Time = TimeSpan.Zero;
    }
}
