/*
 * Tracks when the user last gave input while the WPF application is in the foreground. The
 * constructor seeds LastActiveTime with the current time, creates the polling timer and subscribes
 * to Application.Current's Activated and Deactivated events, so Application.Current must be
 * non-null at construction. Activation stamps the time and starts a one-second poll; each tick
 * asks Win32 GetLastInputInfo for the last-input tick count and stamps the time again when that
 * count has changed. Deactivation stops the poll, and ShutdownAsync unsubscribes and disposes the
 * timer.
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

namespace Pelravel.Responder.Infrastructure.Platform.Internal.AppActivity
{
    /// <summary>
    /// Field order and types follow the Win32 layout that GetLastInputInfo fills: cbSize must hold
    /// the struct size before the call, and dwTime receives the tick count of the last input.
    /// </summary>
    public struct LASTINPUTINFO
    {
        public uint cbSize;
        public uint dwTime;
    }

    public class ApplicationActivityMonitor : IApplicationActivityMonitor, IShutdownAware
    {
        #region Fields

        /// <summary>
        /// Input is polled only while active, so detected activity can trail real input by up to
        /// this interval.
        /// </summary>
        private static readonly TimeSpan s_activityMonitorInterval = TimeSpan.FromSeconds(1);

        private readonly ILogger<ApplicationActivityMonitor> _logger;
        private readonly ITimeProvider _timeProvider;
        private ITimer? _activityMonitorTimer;
        private DateTime _lastActiveTime;
        /// <summary>
        /// Last dwTime seen; only compared for change, never turned into a time.
        /// </summary>
        private int _lastActivityTickCount;

        #endregion

        #region Native Methods

        [DllImport("User32.dll", EntryPoint = "GetLastInputInfo")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        #endregion

        #region Public Events

        public event EventHandler<DateTime>? ActivityDetected;

        #endregion

        #region Constructor

        public ApplicationActivityMonitor(ILogger<ApplicationActivityMonitor> logger, ITimeProvider timeProvider)
        {
            _logger = logger;
            _timeProvider = timeProvider;
            // Assigned to the field directly, so the seed raises no ActivityDetected.
            _lastActiveTime = _timeProvider.GetLocalNow().DateTime;
            _activityMonitorTimer = _timeProvider.CreateTimer(InactivityTimerOnElapsed);

            Application.Current.Activated += ApplicationOnActivated;
            Application.Current.Deactivated += ApplicationOnDeactivated;
        }

        #endregion

        #region Public Properties

        public DateTime LastActiveTime
        {
            get => _lastActiveTime;
            private set
            {
                // ActivityDetected fires only on a changed value, so repeated stamps with the same
                // time notify once.
                if (!Equals(_lastActiveTime, value))
                {
                    _lastActiveTime = value;
                    ActivityDetected?.Invoke(this, value);
                }
            }
        }

        public bool IsActive { get; private set; }

        #endregion

        #region Public Methods

        public Task ShutdownAsync()
        {
            if (Application.Current != null)
            {
                Application.Current.Activated -= ApplicationOnActivated;
                Application.Current.Deactivated -= ApplicationOnDeactivated;
            }

            // The null-conditional call and the null assignment make a second ShutdownAsync call
            // dispose nothing.
            _activityMonitorTimer?.Dispose();
            _activityMonitorTimer = null;

            return Task.CompletedTask;
        }

        #endregion
        
        #region Event Handlers

        private void ApplicationOnDeactivated(object? sender, EventArgs e)
        {
            _logger.LogInformation("Application deactivated");
            _activityMonitorTimer.Stop();
            IsActive = false;
        }

        private void ApplicationOnActivated(object? sender, EventArgs e)
        {
            _logger.LogInformation("Application activated");
            // Becoming active counts as activity and goes through the setter, so subscribers are
            // notified.
            LastActiveTime = _timeProvider.GetLocalNow().DateTime;
            _activityMonitorTimer.SchedulePeriodically(s_activityMonitorInterval);
            IsActive = true;
        }

        #endregion

        #region Private Methods

        private void InactivityTimerOnElapsed(object? state)
        {
            UpdateLastActiveTime();
        }

        private void UpdateLastActiveTime()
        {
            LASTINPUTINFO info = new LASTINPUTINFO();
            // Two uints marshal to 8 bytes; the call fails without this size set.
            info.cbSize = (uint)Marshal.SizeOf(info);
            info.dwTime = 0;

            if (GetLastInputInfo(ref info))
            {
                // The stamp is the poll time, not the input time; a failed call leaves both fields
                // unchanged.
                var activityTickCount = (int)info.dwTime;
                if (_lastActivityTickCount != activityTickCount)
                {
                    _lastActivityTickCount = activityTickCount;
                    LastActiveTime = _timeProvider.GetLocalNow().DateTime;
                }
            }
        }

        #endregion
    }
}
