/*
 * Keeps an ITimeDecayControl's Text in step with the age of its DateTimeOffset. Each refresh takes
 * the first matching pattern, shows its text and sets the DispatcherTimer interval to that
 * pattern's next check, so each tick schedules the following one. With no date, no match or a
 * MaxValue check, the interval is zero and the timer stops. Loaded, Unloaded, visibility and date
 * changes all call Refresh, which lets the timer run only while the control is loaded and visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class TimeDecayTimer
{
    private readonly ITimeDecayControl _control;
    private readonly DispatcherTimer _timer;
    private readonly IReadOnlyList<ITimeDecayPattern> _patterns;
    private readonly string? _stringFormat;

    public TimeDecayTimer(ITimeDecayControl control, IReadOnlyList<ITimeDecayPattern> patterns, string? stringFormat)
    {
        _control = control;
        _patterns = patterns;
        _stringFormat = stringFormat;
        _timer = new();
        _timer.Tick += TimerOnTick;
        _control.Loaded += OnLoaded;
        _control.Unloaded += OnUnloaded;
        _control.DateTimeOffsetChanged += OnDateTimeOffsetChanged;
        if (_control is System.Windows.UIElement uiElement)
        {
            uiElement.IsVisibleChanged += OnIsVisibleChanged;
        }
    }

    public void Refresh()
    {
        RefreshTimeDisplay();

        // RefreshTimeDisplay runs first because it sets the interval this test reads; after
        // Unloaded, IsLoaded is false, so the same call stops the timer.
        if (_control.IsLoaded && _control.IsVisible && _timer.Interval > TimeSpan.Zero)
        {
            StartTimer();
        }
        else
        {
            StopTimer();
        }
    }

    public void Stop()
    {
        StopTimer();
    }

    private void StartTimer()
    {
        // Only a stopped timer with a positive interval is started; a zero interval means no
        // further check is wanted.
        if (!_timer.IsEnabled && _timer.Interval > TimeSpan.Zero)
        {
            _timer.Start();
        }
    }

    private void StopTimer()
    {
        if (_timer.IsEnabled)
        {
            _timer.Stop();
        }
    }

    private void TimerOnTick(object? sender, EventArgs e)
    {
        RefreshTimeDisplay();
    }

    private void RefreshTimeDisplay()
    {
        if (_control.DateTimeOffset != null)
        {
            var thisDateTimeOffset = _control.DateTimeOffset.Value;
            // Patterns are tried in list order, so an earlier match wins over a later one.
            var pattern = _patterns.FirstOrDefault(x => x.IsMatch(thisDateTimeOffset));
            var displayValue = _control.DateTimeOffset.Value.ToString(Resources.Infrastructure_DateFormatWithYear);
            if (pattern != null)
            {
                var nextCheckInterval = pattern.NextCheck(thisDateTimeOffset);

                if (nextCheckInterval == TimeSpan.MaxValue)
                {
                    _timer.Interval = TimeSpan.Zero;
                    StopTimer();
                }
                else
                {
                    // A zero or negative next check becomes 200 ms, so an overdue change is polled
                    // soon; a check of 30 s is used as it is.
                    _timer.Interval = nextCheckInterval <= TimeSpan.Zero ? TimeSpan.FromMilliseconds(200) : nextCheckInterval;
                }

                displayValue = pattern.DisplayText(thisDateTimeOffset);
            }
            else
            {
                _timer.Interval = TimeSpan.Zero;
                StopTimer();
            }

            // A stringFormat such as "({0})" wraps the text; a null or empty format shows the text
            // alone.
            _control.Text = !string.IsNullOrEmpty(_stringFormat) ? string.Format(_stringFormat, displayValue) : displayValue;
        }
        else
        {
            _control.Text = string.Empty;
            _timer.Interval = TimeSpan.Zero;
            StopTimer();
        }
    }

    private void OnDateTimeOffsetChanged(object? sender, EventArgs e)
    {
        this.Refresh();
    }

    private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
    {
        this.Refresh();
    }

    private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
        this.Refresh();
    }

    private void OnIsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
        this.Refresh();
    }
}
