/*
 * Provides the inline Run counterpart of TimeDecayControl. It has the same dependency properties
 * and timer life cycle, and it exposes Run's members through ITimeDecayControl so the same
 * TimeDecayTimer can drive text inside a paragraph or a TextBlock.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class TimeDecayRun : Run, ITimeDecayControl
{
    /// <summary>
    /// Rebuilt by UpdateTimer. Because Run has no template, the timer first appears on a date,
    /// pattern or format change.
    /// </summary>
    private TimeDecayTimer _timeDecayTimer;

    public event EventHandler DateTimeOffsetChanged;

    public DateTimeOffset? DateTimeOffset
    {
        get => (DateTimeOffset?)GetValue(DateTimeOffsetProperty);
        set => SetValue(DateTimeOffsetProperty, value);
    }

    public static readonly DependencyProperty DateTimeOffsetProperty =
        DependencyProperty.Register(nameof(DateTimeOffset), typeof(DateTimeOffset?), typeof(TimeDecayRun),
            new PropertyMetadata(null, OnDateTimeOffsetChanged));

    public IList TimeDecayPatterns
    {
        get => (IList)GetValue(TimeDecayPatternsProperty);
        set => SetValue(TimeDecayPatternsProperty, value);
    }

    public static readonly DependencyProperty TimeDecayPatternsProperty =
        DependencyProperty.Register(nameof(TimeDecayPatterns), typeof(IList), typeof(TimeDecayRun),
            new PropertyMetadata(null, OnPatternsChanged));

    public string StringFormat
    {
        get => (string)GetValue(StringFormatProperty);
        set => SetValue(StringFormatProperty, value);
    }

    public static readonly DependencyProperty StringFormatProperty =
        DependencyProperty.Register(nameof(StringFormat), typeof(string), typeof(TimeDecayRun),
            new PropertyMetadata(null, OnStringFormatChanged));

    /// <summary>
    /// Run has no IsVisible of its own, so being loaded stands in for being visible. This property
    /// also serves as the ITimeDecayControl member.
    /// </summary>
    public bool IsVisible => IsLoaded;

    static TimeDecayRun()
    {
        // Run is a FrameworkContentElement, so this override makes WPF look up an implicit style
        // keyed on this type.
        DefaultStyleKeyProperty.OverrideMetadata(  typeof(TimeDecayRun),  new FrameworkPropertyMetadata(typeof(TimeDecayRun)));
    }
    
    static void OnPatternsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        UpdateTimer(d);

    static void OnStringFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        UpdateTimer(d);

    static void UpdateTimer(DependencyObject d)
    {
        if (d is TimeDecayRun control)
        {
            control.UpdateTimer();
        }
    }

    private void CreateTimerIfNull()
    {
        if (_timeDecayTimer == null)
        {
            UpdateTimer();
        }
    }

    /// <summary>
    /// Behaves the same as TimeDecayControl.UpdateTimer. A null pattern list takes
    /// TimeDecayControl's defaults, while an empty list stays empty.
    /// </summary>
    private void UpdateTimer()
    {
        _timeDecayTimer?.Stop();

        var patterns = TimeDecayPatterns?.OfType<ITimeDecayPattern>().ToList();
        var collection = patterns ?? TimeDecayControl.DefaultPattern;

        _timeDecayTimer = new TimeDecayTimer(this, collection, StringFormat);
        _timeDecayTimer.Refresh();
    }

    static void OnDateTimeOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TimeDecayRun control)
        {
            control.OnDateTimeOffsetChanged();
        }
    }

    void OnDateTimeOffsetChanged()
    {
        // This is the lazy creation point for a Run that has neither patterns nor a format set.
        CreateTimerIfNull();

        DateTimeOffsetChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// These forward Run's lifecycle events and Text, so the timer can treat this element like any
    /// other ITimeDecayControl.
    /// </summary>
    event RoutedEventHandler ITimeDecayControl.Loaded
    {
        add => Loaded += value;
        remove => Loaded -= value;
    }

    event RoutedEventHandler ITimeDecayControl.Unloaded
    {
        add => Unloaded += value;
        remove => Unloaded -= value;
    }


    bool ITimeDecayControl.IsLoaded => IsLoaded;

    string ITimeDecayControl.Text
    {
        get => Text;
        set => Text = value;
    }
}
