/*
 * Tracks when the user last interacted with the app and raises ActivityDetected with the new time
 * whenever it changes. Activating the application counts as activity and starts a one-second
 * timer. Each tick reads the system's last-input tick count and, if it moved since the previous
 * tick, records the current local time. Deactivation stops the timer, so input only counts while
 * the app is active. ShutdownAsync detaches from the application events and disposes the timer.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Platform.AppActivity;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.AppActivity;

public class ApplicationActivityMonitor : IApplicationActivityMonitor,
                                          IShutdownAware
{
    private static readonly TimeSpan        s_activityMonitorInterval = TimeSpan.FromSeconds(1);
    private readonly        ILogger         _logger;
    private readonly        ITimeProvider   _timeProvider;
    private                 ITimer          _activityMonitorTimer;
    private                 DateTime        _lastActiveTime;
    /// <summary>
    /// Starts at 0, so the first successful poll with a nonzero input tick count records activity.
    /// </summary>
    private                 int             _lastActivityTickCount;

    public ApplicationActivityMonitor(ILogger<ApplicationActivityMonitor> logger,
                                      ITimeProvider                       timeProvider)
    {
        _logger = logger;
        _timeProvider = timeProvider;
        // Starts as the construction time, so LastActiveTime has a value before any activation.
        _lastActiveTime = _timeProvider.GetLocalNow()
                                       .DateTime;
        _activityMonitorTimer = _timeProvider.CreateTimer(ActivityMonitorTimerOnElapsed);

        // The constructor requires Application.Current to be set, because it subscribes to its
        // events here.
        Application.Current.Activated += ApplicationOnActivated;
        Application.Current.Deactivated += ApplicationOnDeactivated;
    }

    public DateTime LastActiveTime
    {
        get => _lastActiveTime;
        private set
        {
            // ActivityDetected fires only when the stored time actually changes; assigning the
            // same value raises nothing.
            if (!Equals(_lastActiveTime,
                        value))
            {
                _lastActiveTime = value;
                ActivityDetected?.Invoke(this,
                                         value);
            }
        }
    }

    public bool IsActive { get; private set; }

    public event EventHandler<DateTime> ActivityDetected;

    private void ApplicationOnDeactivated(object    sender,
                                          EventArgs e)
    {
        _logger.LogInformation("Application deactivated");

        // Polling stops while the app is in the background, so input in other apps does not count
        // as activity.
        _activityMonitorTimer.Stop();
        IsActive = false;
    }

    private void ApplicationOnActivated(object    sender,
                                        EventArgs e)
    {
        _logger.LogInformation("Application activated");

        LastActiveTime = _timeProvider.GetLocalNow()
                                      .DateTime;
        _activityMonitorTimer.SchedulePeriodically(s_activityMonitorInterval);
        IsActive = true;
    }

    private void ActivityMonitorTimerOnElapsed(object state)
    {
        UpdateLastActiveTime();
    }

    private void UpdateLastActiveTime()
    {
        var info = new LASTINPUTINFO
        {
            cbSize = (uint)Marshal.SizeOf(typeof(LASTINPUTINFO)),
            dwTime = 0
        };

        if (GetLastInputInfo(ref info))
        {
            // Only equality with the previous value matters, so the cast from uint to int still
            // detects every change even after the value passes int.MaxValue.
            var currentActivityTickCount = (int)info.dwTime;
            if (_lastActivityTickCount != currentActivityTickCount)
            {
                _lastActivityTickCount = currentActivityTickCount;
                LastActiveTime = _timeProvider.GetLocalNow()
                                              .DateTime;
            }
        }
    }

    public Task ShutdownAsync()
    {
        if (Application.Current is not null)
        {
            Application.Current.Activated -= ApplicationOnActivated;
            Application.Current.Deactivated -= ApplicationOnDeactivated;
        }

        _activityMonitorTimer?.Dispose();
        _activityMonitorTimer = null;

        return Task.CompletedTask;
    }

    #region P/Invoke

    [DllImport("User32.dll")]
    private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

    #endregion
}

/// <summary>
/// Two unsigned 32-bit fields in sequential layout, matching the native structure passed by
/// reference to GetLastInputInfo.
/// </summary>
public struct LASTINPUTINFO
{
    public uint cbSize;
    public uint dwTime;
}
