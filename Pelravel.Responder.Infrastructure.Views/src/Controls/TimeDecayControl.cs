/*
 * Shows a DateTimeOffset as relative text by handing a TimeDecayTimer this control (as
 * ITimeDecayControl), an ordered list of display patterns, a format string and a lower-case flag.
 * Any change to the patterns, format or lower-case flag disposes the current timer and builds a
 * new one, which is refreshed at once. Applying the template or changing the date creates a timer
 * only when none exists; a date change then raises DateTimeOffsetChanged. With no pattern list
 * set, DefaultPattern is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;


namespace Pelravel.Responder.Infrastructure.Views.Controls;

[SuppressMessage("Minor Code Smell", "S2292:Trivial properties should be auto-implemented", Justification = "DependancyProperty")]
public class TimeDecayControl : TextBlock, ITimeDecayControl
{
    /// <summary>
    /// Null until the first creation; always replaced whole, never reconfigured in place.
    /// </summary>
    private TimeDecayTimer? _timeDecayTimer;

    public event EventHandler? DateTimeOffsetChanged;

    /// <summary>
    /// These explicit members pass the control's own events, state and Text through, so the timer
    /// works only against ITimeDecayControl.
    /// </summary>
    event RoutedEventHandler ITimeDecayControl.Loaded {
        add { Loaded += value; }
        remove { Loaded -= value; }
    }
    event RoutedEventHandler ITimeDecayControl.Unloaded {
        add { Unloaded += value; }
        remove { Unloaded -= value; }
    }

    bool ITimeDecayControl.IsLoaded => IsLoaded;

    bool ITimeDecayControl.IsVisible => IsVisible;

    string ITimeDecayControl.Text {
        get => Text;
        set => Text = value;
    }

    /// <summary>
    /// Changing the date does not rebuild the timer; it only makes sure one exists and raises
    /// DateTimeOffsetChanged.
    /// </summary>
    public static readonly DependencyProperty DateTimeOffsetProperty =
        DependencyProperty.Register(
            "DateTimeOffset",
            typeof(DateTimeOffset?),
            typeof(TimeDecayControl),
            new PropertyMetadata(null, OnDateTimeOffsetChanged));

    /// <summary>
    /// Typed as IList so markup can fill a plain list; entries that are not ITimeDecayPattern are
    /// skipped when the timer is built.
    /// </summary>
    public static readonly DependencyProperty TimeDecayPatternsProperty =
        DependencyProperty.Register(
            "TimeDecayPatterns",
            typeof(IList),
            typeof(TimeDecayControl),
            new PropertyMetadata(null, OnPatternsChanged));

    public static readonly DependencyProperty StringFormatProperty =
        DependencyProperty.Register(
            "StringFormat",
            typeof(string),
            typeof(TimeDecayControl),
            new PropertyMetadata(null, OnStringFormatChanged));

    public static readonly DependencyProperty DecayToLowerCaseProperty =
        DependencyProperty.Register(
            "DecayToLowerCase",
            typeof(bool),
            typeof(TimeDecayControl),
            new PropertyMetadata(false, OnDecayToLowerCaseChanged));

    public DateTimeOffset? DateTimeOffset {
        get => (DateTimeOffset?) GetValue(DateTimeOffsetProperty);
        set => SetValue(DateTimeOffsetProperty, value);
    }

    public IList? TimeDecayPatterns {
        get => (IList?) GetValue(TimeDecayPatternsProperty);
        set => SetValue(TimeDecayPatternsProperty, value);
    }

    public string? StringFormat {
        get => (string?) GetValue(StringFormatProperty);
        set => SetValue(StringFormatProperty, value);
    }

    public bool DecayToLowerCase {
        get => (bool)GetValue(DecayToLowerCaseProperty);
        set => SetValue(DecayToLowerCaseProperty, value);
    }

    static TimeDecayControl()
    {
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
            typeof( TimeDecayControl),
            new FrameworkPropertyMetadata( typeof( TimeDecayControl)));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Also covers controls whose date is never set, so a timer exists once the template is
        // applied.
        CreateTimerIfNull();
    }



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
        if (d is TimeDecayControl tc)
            tc.UpdateTimer();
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
        // The old timer is disposed before its replacement, so only one timer drives Text.
        _timeDecayTimer?.Dispose();

        var patterns = TimeDecayPatterns?.OfType<ITimeDecayPattern>().ToList();
        // Only a null list falls back to the defaults: a list holding, say, two strings filters to
        // an empty list, which is passed on as is.
        var readOnlyList = patterns ?? TimeDecayControl.DefaultPattern;

        _timeDecayTimer = new TimeDecayTimer(this, readOnlyList, StringFormat, DecayToLowerCase);
        // Refreshing right away makes Text reflect the new settings without waiting for the timer.
        _timeDecayTimer.Refresh();
    }

    private static void OnDateTimeOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TimeDecayControl tc)
            tc.OnDateTimeOffsetChanged();
    }

    private void OnDateTimeOffsetChanged()
    {
        // The timer is ensured before the event is raised, so listeners on a first date change
        // already have a timer in place.
        CreateTimerIfNull();

        DateTimeOffsetChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Each read builds a new list of new pattern objects, so controls never share pattern
    /// instances; the order here is the order given to the timer.
    /// </summary>
    public static IReadOnlyList<ITimeDecayPattern> DefaultPattern {
        get
        {
            return new List<ITimeDecayPattern>
            {
                new NotTodayDecayPattern { DateFormat = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_DateTimeFormatFull },
                new NowDecayPattern { StringFormat = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_DateFormatNow },
                new HourDecayPattern { StringFormat = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_DateFormatMins },
                new TodayDecayPattern { DateFormat = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_DateTimeFormatTime }
            };
        }
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new TimeDecayControlAutomationPeer(this);
    }
}
