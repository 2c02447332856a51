/*
 * Raises InactivityDetected when a periodic foreground timer completes a full period with no
 * reported app activity, and each activity report reschedules the timer. Starting and stopping
 * create and dispose the timer under the same lock that rescheduling uses. A period loaded from
 * the spec overrides the configured default and takes effect on a running timer at once. Forcing
 * inactivity raises the event directly, whatever the timer's state, and shutdown unsubscribes from
 * activity and stops the timer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Login.Inactivity;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Platform.AppActivity;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Core.Login.Internal.Inactivity;

public class InactivityDetectionService : IInactivityDetectionService, IShutdownAware, ISessionAware
{
    private readonly IApplicationActivityMonitor _applicationActivityMonitor;
    private readonly ITimeProvider _timeProvider;
    private readonly InactivitySettings _settings;
    private readonly ILogger<InactivityDetectionService> _logger;
    private ITimer _timer;
    private readonly ISpecService _specService;
    /// <summary>
    /// True exactly while _timer is set; rescheduling checks both before touching the timer.
    /// </summary>
    private bool _isEnabled;
    private readonly object _lock;
    /// <summary>
    /// Period taken from the spec; null means the configured default applies.
    /// </summary>
    private TimeSpan? _inactivityPeriodOverride;

    /// <summary>
    /// Read under _lock within this class; the override wins when set, so a spec value of "PT10M"
    /// over a configured "PT5M" gives 10 minutes. The default is reparsed from its string on every
    /// read.
    /// </summary>
    public TimeSpan InactivityPeriodUnsafe => _inactivityPeriodOverride ?? _settings.InactivityPeriod;
    public event EventHandler InactivityDetected;

    public InactivityDetectionService(
        ILogger<InactivityDetectionService> logger,
        IApplicationActivityMonitor applicationActivityMonitor,
        ITimeProvider timeProvider,
        IOptions<InactivitySettings> settings,
        ISpecService specService)
    {
        _applicationActivityMonitor = applicationActivityMonitor;
        _timeProvider = timeProvider;
        _settings = settings.Value;
        _logger = logger;
        _specService = specService;
        _lock = new object();

        _applicationActivityMonitor.ActivityDetected += ApplicationActivityMonitorOnActivityDetected;
    }

    /// <summary>
    /// Start the timer/detection of inactivity
    /// </summary>
    public void StartDetecting()
    {
        lock (_lock)
        {
            // A second start while the timer is running does nothing, so repeated logins or
            // refreshes neither replace the timer nor restart its period.
            if (_timer == null)
            {
                _logger.LogInformation("Starting inactivity timer");
                // Periodic, so without activity it fires once every period for as long as
                // detection stays enabled, raising the event each time.
                _timer = _timeProvider.CreatePeriodicForegroundTimer(
                    OnTimerElapsed,
                    InactivityPeriodUnsafe);
                _isEnabled = true;
            }
        }
    }

    /// <summary>
    /// Stop the timer/detection of inactivity
    /// </summary>
    public void StopDetecting()
    {
        lock (_lock)
        {
            if (_timer != null)
            {
                _logger.LogInformation("Stopping inactivity timer");
                _isEnabled = false;
                _timer.Dispose();
                _timer = null;
            }
        }
    }

    /// <summary>
    /// Force the inactivity detection
    /// </summary>
    public void ForceInactivity()
    {
        _logger.LogInformation("Forcing inactivity");
        // The timer is not touched, so this fires even while detection is stopped.
        RaiseInactivityDetected();
    }

    // Set the inactivity period, rescheduling the timer if it is running
    private void SetInactivityPeriod(TimeSpan? inactivityPeriod)
    {
        lock (_lock)
        {
            // Only a changed value reschedules, so reloading the same spec value leaves a running
            // period undisturbed.
            if (_inactivityPeriodOverride != inactivityPeriod)
            {
                _inactivityPeriodOverride = inactivityPeriod;
                // A running timer takes the new period at once; a stopped one picks it up at the
                // next StartDetecting.
                ResetTimerUnsafe();
            }
        }
    }

    /// <summary>
    /// Reset the inactivity timer
    /// </summary>
    private void ResetTimer()
    {
        lock (_lock)
        {
            ResetTimerUnsafe();
        }
    }

    private void ResetTimerUnsafe()
    {
        // Activity reported while detection is stopped is ignored.
        if (_timer != null && _isEnabled)
        {
            _timer.SchedulePeriodically(InactivityPeriodUnsafe);
        }
    }

    private void ApplicationActivityMonitorOnActivityDetected(object sender, DateTime e)
    {
        // Every activity report schedules a fresh full period, so the timer fires only after a
        // whole period passes without activity.
        ResetTimer();
    }

    private void OnTimerElapsed(object state)
    {
        _logger.LogInformation("Inactivity detected");
        RaiseInactivityDetected();
    }

    private void RaiseInactivityDetected()
    {
        // Raised without holding _lock, on whichever thread elapsed the timer or called
        // ForceInactivity.
        InactivityDetected?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Called when the application is shutting down
    /// </summary>
    /// <returns>A task signifying when shutdown is completed</returns>
    public Task ShutdownAsync()
    {
        // Unsubscribing first means no activity report can reschedule a timer that is being
        // stopped.
        _applicationActivityMonitor.ActivityDetected -= ApplicationActivityMonitorOnActivityDetected;
        StopDetecting();

        return Task.CompletedTask;
    }
    
    public async Task LoadProvisioningAwareAsync(CancellationToken token)
    {
        var spec = await _specService.GetSpecAsync(token);
        // Expected as an ISO 8601 duration string such as "PT15M".
        var inactivityTimeout = spec.Core.InactivityTimeout;

        // A missing or empty value leaves the current period in place rather than restoring the
        // configured default.
        if (!string.IsNullOrEmpty(inactivityTimeout))
        {
            try
            {
                var timeout = XmlConvert.ToTimeSpan(inactivityTimeout);
                SetInactivityPeriod(timeout);
            }
            catch
            {
                // A malformed value, for example "15 minutes", is logged and the previous period
                // is kept; the catch also covers failures inside SetInactivityPeriod.
                _logger.LogInformation(
                    "Caught exception loading inactivity period from spec, period={InactivityTimeout}",
                    inactivityTimeout);
            }
        }
    }
}
