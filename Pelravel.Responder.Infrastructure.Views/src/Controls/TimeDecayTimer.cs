/*
 * Keeps a control's text in step with the age of its date. Each refresh picks the first matching
 * pattern, shows its text, and sets the DispatcherTimer interval to that pattern's next check, so
 * every tick reschedules the following one. With no match or no date the timer stops, and with a
 * MaxValue check it is stopped too. Loaded, Unloaded, visibility and date changes all call
 * Refresh, which lets the timer run only while the control is loaded and visible; Dispose unhooks
 * every handler the constructor added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class TimeDecayTimer : IDisposable
{
    private readonly ITimeDecayControl _control;
    private readonly bool _decayToLowerCase;
    private readonly IReadOnlyList<ITimeDecayPattern> _patterns;
    private readonly string _stringFormat;
    private readonly DispatcherTimer _timer;

    public TimeDecayTimer(ITimeDecayControl control, IReadOnlyList<ITimeDecayPattern> patterns, string stringFormat,
        bool decayToLowerCase)
    {
        _control = control;
        _patterns = patterns;
        _stringFormat = stringFormat;
        _decayToLowerCase = decayToLowerCase;

        _timer = new DispatcherTimer();
        _timer.Tick += TimerOnTick;
        _control.Loaded += OnLoaded;
        _control.Unloaded += OnUnloaded;
        _control.DateTimeOffsetChanged += OnDateTimeOffsetChanged;
        if (_control is UIElement ctrl)
        {
            ctrl.IsVisibleChanged += OnIsVisibleChanged;
        }
    }

    public void Refresh()
    {
        RefreshTimeDisplay();
        // The display is refreshed first because that is where the interval is set; an interval of
        // zero means no further check is wanted.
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

    private void TimerOnTick(object sender, EventArgs e)
    {
        RefreshTimeDisplay();
    }

    private void RefreshTimeDisplay()
    {
        if (_control.DateTimeOffset.HasValue)
        {
            var date = _control.DateTimeOffset.Value;
            // Patterns are tried in list order and the first that matches wins.
            var match = _patterns.FirstOrDefault(x => x.IsMatch(date));

            // The full date with year is the fallback text when no pattern matches.
            var text = _control.DateTimeOffset.Value.ToString(Resources.Infrastructure_DateFormatWithYear);
            if (match != null)
            {
                var nextCheck = match.NextCheck(date);
                if (nextCheck == TimeSpan.MaxValue)
                {
                    _timer.Interval = TimeSpan.Zero;
                    StopTimer();
                }
                else
                {
                    // A zero or negative next check becomes 200 ms so the timer keeps polling
                    // rather than waiting on an unusable interval.
                    _timer.Interval = nextCheck <= TimeSpan.Zero ? TimeSpan.FromMilliseconds(200) : nextCheck;
                }

                text = match.DisplayText(date);
            }
            else
            {
                _timer.Interval = TimeSpan.Zero;
                StopTimer();
            }

            // Lower-casing applies only to NowDecayPattern text and only when an outer format will
            // surround it.
            if (_decayToLowerCase && match is NowDecayPattern && !string.IsNullOrEmpty(_stringFormat))
            {
                text = text.ToLowerInvariant();
            }

            // The outer format receives the pattern's own text, which may already have passed
            // through the pattern's StringFormat, so the two formats wrap in turn.
            _control.Text = !string.IsNullOrEmpty(_stringFormat)
                ? string.Format(_stringFormat, text)
                : text;
        }
        else
        {
            _control.Text = string.Empty;
            // A zero interval keeps Refresh from restarting the timer for a control with no date.
            _timer.Interval = TimeSpan.Zero;
            StopTimer();
        }
    }

    private void OnDateTimeOffsetChanged(object sender, EventArgs e)
    {
        Refresh();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        Refresh();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        Refresh();
    }

    private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        Refresh();
    }

    public void Dispose()
    {
        // Stopping before unhooking means no tick can arrive after the handlers are gone.
        Stop();
        _timer.Tick -= TimerOnTick;
        _control.Loaded -= OnLoaded;
        _control.Unloaded -= OnUnloaded;
        _control.DateTimeOffsetChanged -= OnDateTimeOffsetChanged;
        if (_control is UIElement ctrl)
        {
            ctrl.IsVisibleChanged -= OnIsVisibleChanged;
        }
    }
}
