/*
 * A text run that shows a bindable date as relative text by handing itself to a TimeDecayTimer,
 * which rewrites Text as the date ages. Changing the patterns, the outer format or the lower-case
 * flag throws the timer away and builds a new one with the current settings. A date change only
 * makes sure a timer exists and then raises DateTimeOffsetChanged, which the timer listens to for
 * its refresh. The explicit ITimeDecayControl members forward Loaded, Unloaded, IsLoaded and Text
 * to the run itself.
 */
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
    /// Nullable so a run with no date is allowed; the timer then sets Text to empty and stops.
    /// </summary>
    public static readonly DependencyProperty DateTimeOffsetProperty =
        DependencyProperty.Register("DateTimeOffset",
            typeof(DateTimeOffset?),
            typeof(TimeDecayRun),
            new PropertyMetadata(null,
                OnDateTimeOffsetChanged));

    /// <summary>
    /// Typed as IList so markup can supply a plain list; only items implementing ITimeDecayPattern
    /// are used, others are skipped.
    /// </summary>
    public static readonly DependencyProperty TimeDecayPatternsProperty =
        DependencyProperty.Register("TimeDecayPatterns",
            typeof(IList),
            typeof(TimeDecayRun),
            new PropertyMetadata(null, OnPatternsChanged));

    public static readonly DependencyProperty StringFormatProperty = DependencyProperty.Register("StringFormat",
        typeof(string),
        typeof(TimeDecayRun),
        new PropertyMetadata(null, OnStringFormatChanged));

    public static readonly DependencyProperty DecayToLowerCaseProperty =
        DependencyProperty.Register("DecayToLowerCase",
            typeof(bool),
            typeof(TimeDecayRun),
            new PropertyMetadata(false, OnDecayToLowerCaseChanged));

    private TimeDecayTimer _timeDecayTimer;

    static TimeDecayRun()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(TimeDecayRun),
            new FrameworkPropertyMetadata(typeof(TimeDecayRun)));
    }

    public DateTimeOffset? DateTimeOffset
    {
        get => (DateTimeOffset?)GetValue(DateTimeOffsetProperty);
        set => SetValue(DateTimeOffsetProperty, value);
    }

    public IList TimeDecayPatterns
    {
        get => (IList)GetValue(TimeDecayPatternsProperty);
        set => SetValue(TimeDecayPatternsProperty, value);
    }

    public string StringFormat
    {
        get => (string)GetValue(StringFormatProperty);
        set => SetValue(StringFormatProperty, value);
    }

    public bool DecayToLowerCase
    {
        get => (bool)GetValue(DecayToLowerCaseProperty);
        set => SetValue(DecayToLowerCaseProperty, value);
    }

    /// <summary>
    /// A Run is not a UIElement and has no visibility of its own, so being loaded stands in for
    /// being visible, and the timer's IsVisibleChanged hookup never applies here.
    /// </summary>
    public bool IsVisible => IsLoaded;

    private static void OnPatternsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        UpdateTimer(d);
    }

    private static void OnStringFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        UpdateTimer(d);
    }

    private static void OnDecayToLowerCaseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        UpdateTimer(d);
    }

    private static void UpdateTimer(DependencyObject d)
    {
        if (d is TimeDecayRun timeDecayRun)
        {
            timeDecayRun.UpdateTimer();
        }
    }

    private void CreateTimerIfNull()
    {
        if (_timeDecayTimer == null)
        {
            UpdateTimer();
        }
    }

    private void UpdateTimer()
    {
        // Disposing first unhooks the old timer's handlers and stops it, so only one timer writes
        // Text for this run.
        _timeDecayTimer?.Dispose();

        // A non-null list with no valid patterns gives an empty list rather than the default, so
        // every date then shows the full date with year; only a null TimeDecayPatterns falls back
        // to TimeDecayControl.DefaultPattern.
        var validItems = TimeDecayPatterns?.OfType<ITimeDecayPattern>()
                                           .ToList();
        var patterns = validItems ?? TimeDecayControl.DefaultPattern;

        _timeDecayTimer = new TimeDecayTimer(this, patterns, StringFormat, DecayToLowerCase);
        // Writes Text at once; the timer runs only if the run is loaded and a pattern set an
        // interval.
        _timeDecayTimer.Refresh();
    }

    public event EventHandler DateTimeOffsetChanged;

    private static void OnDateTimeOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TimeDecayRun timeDecayRun)
        {
            timeDecayRun.OnDateTimeOffsetChanged();
        }
    }

    private void OnDateTimeOffsetChanged()
    {
        // Creating the timer before raising the event means a new timer is already subscribed, so
        // it refreshes on this change too; later changes reuse the existing timer.
        CreateTimerIfNull();
        DateTimeOffsetChanged?.Invoke(this, EventArgs.Empty);
    }

    // Explicit interface implementation for ITimeDecayControl
    event RoutedEventHandler ITimeDecayControl.Loaded
    {
        add => base.Loaded += value;
        remove => base.Loaded -= value;
    }

    event RoutedEventHandler ITimeDecayControl.Unloaded
    {
        add => base.Unloaded += value;
        remove => base.Unloaded -= value;
    }

    bool ITimeDecayControl.IsLoaded => IsLoaded;

    string ITimeDecayControl.Text
    {
        get => Text;
        set => Text = value;
    }
}
