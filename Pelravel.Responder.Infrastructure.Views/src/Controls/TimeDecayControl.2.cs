/*
 * Implements a TextBlock whose text tracks how long ago DateTimeOffset was, by handing itself, a
 * list of decay patterns and a format to a TimeDecayTimer. The timer is built lazily on template
 * application or on the first date change, and it is rebuilt whenever the patterns or the format
 * change. The ITimeDecayControl members expose the TextBlock's own lifecycle events, visibility
 * and Text.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class TimeDecayControl : TextBlock, ITimeDecayControl
{
    /// <summary>
    /// Each control owns one timer. UpdateTimer stops it before replacing it.
    /// </summary>
    private TimeDecayTimer _timeDecayTimer;

    /// <summary>
    /// Raised after every DateTimeOffset change, once a timer is guaranteed to exist.
    /// </summary>
    public event EventHandler DateTimeOffsetChanged;

    public DateTimeOffset? DateTimeOffset
    {
        get => (DateTimeOffset?)GetValue(DateTimeOffsetProperty);
        set => SetValue(DateTimeOffsetProperty, value);
    }

    public static readonly DependencyProperty DateTimeOffsetProperty =
        DependencyProperty.Register(nameof(DateTimeOffset), typeof(DateTimeOffset?), typeof(TimeDecayControl),
        new PropertyMetadata(null, OnDateTimeOffsetChanged));

    /// <summary>
    /// Typed as a non-generic IList so it can be filled from XAML. Only the items that implement
    /// ITimeDecayPattern are used.
    /// </summary>
    public IList TimeDecayPatterns
    {
        get => (IList)GetValue(TimeDecayPatternsProperty);
        set => SetValue(TimeDecayPatternsProperty, value);
    }

    public static readonly DependencyProperty TimeDecayPatternsProperty =
        DependencyProperty.Register(nameof(TimeDecayPatterns), typeof(IList), typeof(TimeDecayControl),
        new PropertyMetadata(null, OnPatternsChanged));

    public string StringFormat
    {
        get => (string)GetValue(StringFormatProperty);
        set => SetValue(StringFormatProperty, value);
    }

    public static readonly DependencyProperty StringFormatProperty =
        DependencyProperty.Register(nameof(StringFormat), typeof(string), typeof(TimeDecayControl),
        new PropertyMetadata(null, OnStringFormatChanged));

    static TimeDecayControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(  typeof(TimeDecayControl),  new FrameworkPropertyMetadata(typeof(TimeDecayControl)));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Covers controls whose patterns and format were never set and whose date has not changed
        // yet, so the text is still filled in.
        CreateTimerIfNull();
    }

    static void OnPatternsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        UpdateTimer(d);

    private static void OnStringFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        UpdateTimer(d);

    private static void UpdateTimer(DependencyObject d)
    {
        if (d is TimeDecayControl control)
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

    private void UpdateTimer()
    {
        _timeDecayTimer?.Stop();

        // A null list falls back to DefaultPattern. An empty list does not, because OfType yields
        // an empty list rather than null, so no pattern is supplied at all.
        var patterns = TimeDecayPatterns?.OfType<ITimeDecayPattern>().ToList();
        var collection = patterns ?? DefaultPattern;

        _timeDecayTimer = new TimeDecayTimer(this, collection, StringFormat);
        // Refreshes at once so the text reflects the new patterns or format without waiting for a
        // tick.
        _timeDecayTimer.Refresh();
    }

    private static void OnDateTimeOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TimeDecayControl control)
        {
            control.OnDateTimeOffsetChanged();
        }
    }

    private void OnDateTimeOffsetChanged()
    {
        // Only creates a timer if none exists yet. A date change does not rebuild an existing
        // timer, so the date itself is read elsewhere.
        CreateTimerIfNull();

        DateTimeOffsetChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// A new list and new pattern instances are built on every access, so controls never share
    /// pattern objects. TimeDecayRun also reads this list when it has no patterns of its own.
    /// </summary>
    public static IReadOnlyList<ITimeDecayPattern> DefaultPattern =>
        new List<ITimeDecayPattern>
        {
            new NotTodayDecayPattern
            {
                DateFormat = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_DateTimeFormatFull,
            },
            new NowDecayPattern
            {
                StringFormat = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_DateFormatNow,
            },
            new HourDecayPattern
            {
                StringFormat = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_DateFormatMins,
            },
            new TodayDecayPattern
            {
                DateFormat = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_DateTimeFormatTime
            }
        };

    /// <summary>
    /// The explicit interface members forward to the TextBlock's own members. They let the timer
    /// use any ITimeDecayControl without knowing the concrete element type.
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

    bool ITimeDecayControl.IsVisible => IsVisible;

    string ITimeDecayControl.Text
    {
        get => Text;
        set => Text = value;
    }
}
