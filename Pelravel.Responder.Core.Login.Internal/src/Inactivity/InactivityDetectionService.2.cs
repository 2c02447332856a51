/*
 * Raises InactivityDetected when no application activity is reported for a set period, using a
 * periodic foreground timer that every activity report reschedules. The period comes from settings
 * unless LoadProvisioningAwareAsync finds one in the spec, which then overrides it and reschedules
 * a running timer. One lock guards the timer, the enabled flag and the override, so that start,
 * stop, activity resets and period changes do not interleave. ShutdownAsync unsubscribes from the
 * activity monitor and then stops the timer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Login.Inactivity;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Platform.AppActivity;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Core.Login.Internal.Inactivity
{
    public class InactivityDetectionService : IInactivityDetectionService, IShutdownAware, ISessionAware
    {
        private readonly IApplicationActivityMonitor _applicationActivityMonitor;
        private readonly ITimeProvider _timeProvider;
        private readonly InactivitySettings _settings;
        private readonly ILogger<InactivityDetectionService> _logger;
        private ITimer _timer;
        private readonly ISpecService _specService;
        private bool _isEnabled;

        private readonly object _lock;
        /// <summary>
        /// Period taken from the spec; while null, the configured InactivityPeriod applies.
        /// </summary>
        private TimeSpan? _inactivityPeriodOverload;

        public event EventHandler InactivityDetected;

        public InactivityDetectionService(ILogger<InactivityDetectionService> logger,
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
        /// Reads the override without taking _lock; inside this class it is read only while _lock
        /// is held.
        /// </summary>
        public TimeSpan InactivityPeriodUnsafe => _inactivityPeriodOverload ?? _settings.InactivityPeriod;
        
        public void StartDetecting()
        {
            lock (_lock)
            {
                // A second start while running is ignored, keeping the existing timer and its
                // schedule.
                if (_timer == null)
                {
                    _logger.LogInformation("Starting inactivity timer");

                    // The timer keeps firing once per period until it is rescheduled or disposed,
                    // and each firing raises InactivityDetected, so continued idleness is reported
                    // repeatedly.
                    _timer = _timeProvider.CreatePeriodicForegroundTimer(OnTimerElapsed, InactivityPeriodUnsafe);
                    _isEnabled = true;
                }
            }
        }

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
        /// Raises the event directly without touching the timer, so a running timer keeps its
        /// current schedule.
        /// </summary>
        public void ForceInactivity()
        {
            _logger.LogInformation("Forcing inactivity");
            RaiseInactivityDetected();
        }

        private void SetInactivityPeriod(TimeSpan? inactivityPeriod)
        {
            lock (_lock)
            {
                // Applying an unchanged value leaves the timer alone, so reloading the same spec
                // does not restart the countdown.
                if(_inactivityPeriodOverload != inactivityPeriod)
                {
                    _inactivityPeriodOverload = inactivityPeriod;
                    ResetTimerUnsafe();
                }
            }
        }

        private void ResetTimer()
        {
            lock (_lock)
            {
                ResetTimerUnsafe();
            }
        }

        private void ResetTimerUnsafe()
        {
            // Before StartDetecting or after StopDetecting there is no timer, so activity and
            // period changes only update state; a later start uses the current period.
            if (_timer != null && _isEnabled)
            {
                _timer.SchedulePeriodically(InactivityPeriodUnsafe);
            }
        }

        /// <summary>
        /// Each activity report pushes the next firing a full period into the future.
        /// </summary>
        private void ApplicationActivityMonitorOnActivityDetected(object sender, DateTime e)
        {
            ResetTimer();
        }

        private void OnTimerElapsed(object state)
        {
            _logger.LogInformation("Inactivity detected");
            
            RaiseInactivityDetected();
        }

        private void RaiseInactivityDetected()
        {
            // Handlers run synchronously on the calling thread and outside _lock.
            InactivityDetected?.Invoke(this, EventArgs.Empty);
        }

        public Task ShutdownAsync()
        {
            _applicationActivityMonitor.ActivityDetected -= ApplicationActivityMonitorOnActivityDetected;
            StopDetecting();
            return Task.CompletedTask;
        }

        public async Task LoadProvisioningAwareAsync(CancellationToken token)
        {
            // Only a non-empty InactivityTimeout changes the period; an empty value keeps any
            // earlier override instead of reverting to settings.
            var inactivityTimeoutString = (await _specService.GetSpecAsync(token)).Core.InactivityTimeout;

            if (!string.IsNullOrEmpty(inactivityTimeoutString))
            {
                // Any exception from parsing or applying the value is logged and swallowed, so a
                // bad spec value leaves the previous period in effect.
                try
                {
                    var inactivityTimeout = XmlConvert.ToTimeSpan(inactivityTimeoutString);
                    SetInactivityPeriod(inactivityTimeout);
                }
                catch
                {
                    _logger.LogInformation("Caught exception loading inactivity period from spec, period={InactivityTimeout}", inactivityTimeoutString);
                }
            }
        }
    }
}
