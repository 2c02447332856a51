/*
 * Tracks how long a logged-in session and its offline access stay valid. It turns a last-online
 * time and three durations into expiry, warning and offline-expiry instants, and reports a
 * SessionTimerStatus from them. Durations start from the OIDC settings and a 7-day offline
 * default, may be restored from the expiration repository at global-storage load, and are replaced
 * from the spec once provisioning data loads, which also saves them back. Each update recomputes
 * expirations, then status, then timers; these sequences and the timer callbacks run through
 * _updateSemaphore, while _lock guards the individual field reads and writes.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Core.Login.Internal.Logging;
using Pelravel.Responder.Core.Login.Internal.Models.SessionExpiration;
using Pelravel.Responder.Core.Login.SessionTimer;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.System;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.Internal.SessionTimer;

public class SessionTimerService : IInternalSessionTimerService, ISessionAware, IGlobalStorageComponent
{
    /// <summary>
    /// These fallbacks last for the service's whole lifetime: they are passed as defaults when spec
    /// durations are parsed, and the offline default also fills in a saved record that has no
    /// offline duration.
    /// </summary>
    private readonly TimeSpan _defaultSessionDuration;
    private readonly TimeSpan _defaultWarningOffset;
    private readonly TimeSpan _defaultOfflineAccessDuration;
    
    private readonly ISpecService _specService;
    private readonly ISessionExpirationRepository _sessionExpirationRepository;
    private readonly ITimeProvider _timeProvider;
    private readonly ITimer _warningTimer;
    private readonly ITimer _expiryTimer;
    private readonly ITimer _offlineAccessAvailableTimer;

    // Members below are accessed from multiple threads
    private readonly object _lock = new();
    /// <summary>
    /// A single-slot semaphore that serialises whole update sequences (durations, expirations,
    /// status, timers), including the timer callbacks, so two sequences never interleave; _lock
    /// alone only protects individual reads and writes.
    /// </summary>
    private readonly SemaphoreSlim _updateSemaphore = new(1, 1);
    /// <summary>
    /// Null until UpdateAuthenticationTime runs; while it is null, UpdateExpirations and
    /// UpdateTimers leave the instants and timers unchanged.
    /// </summary>
    private DateTimeOffset? _lastOnlineTime;
    private DateTimeOffset _sessionExpiryTime;
    private DateTimeOffset _sessionWarningTime;
    private DateTimeOffset _offlineExpiryTime;
    private TimeSpan _sessionDuration;
    private TimeSpan _warningOffset;
    private TimeSpan _offlineAccessDuration;
    private SessionTimerStatus _currentStatus;
    
    public event EventHandler<SessionTimerStatus>? SessionTimerStatusChanged;

    public SessionTimerService(
        ISpecService specService, 
        ISessionExpirationRepository sessionExpirationRepository, 
        ITimeProvider timeProvider, 
        IOptions<OidcSettings> oidcSettings
        )
    {
        _specService = specService;
        _sessionExpirationRepository = sessionExpirationRepository;
        _timeProvider = timeProvider;
        
        // Expiry and warning start at MaxValue and stay there until an online time lets
        // UpdateExpirations compute real instants.
        _sessionExpiryTime = DateTimeOffset.MaxValue;
        _sessionWarningTime = DateTimeOffset.MaxValue;
        
        // Set durations to defaults for now
        _defaultSessionDuration = oidcSettings.Value.OnlineSessionValidPeriodDefault;
        _defaultWarningOffset = oidcSettings.Value.OnlineSessionValidWarningOffsetPeriodDefault;
        _defaultOfflineAccessDuration = TimeSpan.FromDays(7);
        
        // Use the defaults until loaded from sharedSettings
        _sessionDuration = _defaultSessionDuration;
        _warningOffset = _defaultWarningOffset;
        _offlineAccessDuration = _defaultOfflineAccessDuration;

        // Each timer callback only recomputes status; scheduling happens later, in UpdateTimers.
        _warningTimer = timeProvider.CreateTimer(WarningTimerElapsed);
        _expiryTimer = timeProvider.CreateTimer(ExpiryTimerElapsed);
        _offlineAccessAvailableTimer = timeProvider.CreateTimer(OfflineAccessTimerElapsed);
    }

    public ITimer WarningTimer => _warningTimer;
    public ITimer ExpiryTimer => _expiryTimer;
    public ITimer OfflineAccessAvailableTimer => _offlineAccessAvailableTimer;

    public SessionTimerStatus CurrentStatus
    {
        get
        {
            lock (_lock)
            {
                return _currentStatus;
            }
        }
    }

    public DateTimeOffset SessionExpiryTime
    {
        get
        {
            lock (_lock)
            {
                return _sessionExpiryTime;
            }
        }
    }
    
    /// <summary>
    /// Compares the expiry instant with now; it reads the MaxValue set at construction until an
    /// online time has been applied.
    /// </summary>
    public bool IsRefreshValid
    {
        get
        {
            lock (_lock)
            {
                return _sessionExpiryTime.IsFuture();
            }
        }
    }

    public DateTimeOffset SessionWarningTime
    {
        get
        {
            lock (_lock)
            {
                return _sessionWarningTime;
            }
        }
    }
    
    public TimeSpan SessionDuration
    {
        get
        {
            lock (_lock)
            {
                return _sessionDuration;
            }
        }
    }

    public TimeSpan WarningOffset
    {
        get
        {
            lock (_lock)
            {
                return _warningOffset;
            }
        }
    }

    public TimeSpan OfflineAccessDuration
    {
        get
        {
            lock (_lock)
            {
                return _offlineAccessDuration;
            }
        }
    }


    public void UpdateAuthenticationTime(DateTimeOffset authenticationTime, bool hasRefresh)
    {
        _updateSemaphore.Run(() =>
        {
            lock (_lock)
            {
                // If its JWT only login (e.g. no refresh time) then it began at the minimum possible time
                // so that ANY refresh won't set the refresh timer (since it is already expired)
                _lastOnlineTime = hasRefresh ? authenticationTime : DateTimeOffset.MinValue;
            }
                
            // The false arguments suppress the change event for this whole update. Example:
            // authenticated at 10:00 with hasRefresh and an 8-hour session duration gives an
            // expiry of 18:00.
            UpdateExpirations();
            UpdateCurrentStatus(false);
            UpdateTimers(false);
        });
    }

    public async Task LoadProvisioningAwareAsync(CancellationToken token)
    {
        await _updateSemaphore.RunAsync(async () =>
        {
            // Spec etc. is finished by now
            await UpdateDurationsFromSpecAsync();
            
            // We aren't called until the user has logged in, so shouldNotify
            UpdateCurrentStatus();
            // Status is recomputed here with notification on, and again inside UpdateTimers after
            // rescheduling.
            UpdateTimers();
        }, token);
    }

    public async Task LoadGlobalStorageAsync()
    {
        // Try to find saved requested durations in file as a backup
        var expiration = await _sessionExpirationRepository.TryGetAsync();
        // The repository read happens before the semaphore is taken; only applying the values is
        // serialised.
        await _updateSemaphore.RunAsync(() =>
        {
            // Set durations first since the first set will be the maximum
            if (expiration != null)
            {
                var sessionExpirationDuration = expiration.SessionDuration;
                var sessionWarningOffset = expiration.SessionWarningOffset;
                var offlineAccessDuration = expiration.OfflineAccessDuration;
                
                // A saved record without an offline duration falls back to the 7-day default; the
                // session duration and warning offset are used as stored.
                UpdateSessionDurations(sessionExpirationDuration, sessionWarningOffset, offlineAccessDuration
                    ?? _defaultOfflineAccessDuration);

                // Just using time provider (which is usually DateTimeOffset.Now)
                UpdateExpirations();
            }

            // Status and timers are refreshed even with no saved record, using whatever durations
            // are current.
            UpdateCurrentStatus();
            UpdateTimers();
        });
    }

    private async Task UpdateDurationsFromSpecAsync()
    {
        // With no available spec, nothing changes and nothing is saved.
        var spec = _specService.AvailableSpec;
        if (spec != null)
        {
            var coreSpec = spec.Core;
            // Each spec duration is parsed with its matching default supplied; the results take
            // effect at once and are written to the repository, the same store
            // LoadGlobalStorageAsync reads from.
            var sessionExpirationDuration = DateParsing.DurationToTimeSpan(coreSpec.OnlineSessionDuration, _defaultSessionDuration);
            var sessionWarningOffset = DateParsing.DurationToTimeSpan(coreSpec.OnlineSessionExpiringSoonOffset, _defaultWarningOffset);
            var offlineAccessDuration = DateParsing.DurationToTimeSpan(coreSpec.OfflineAccessDuration, _defaultOfflineAccessDuration);
            UpdateSessionDurations(sessionExpirationDuration, sessionWarningOffset, offlineAccessDuration);
            UpdateExpirations();

            var requestedDurations = new SavedSessionExpiration
            {
                SessionDuration = sessionExpirationDuration,
                SessionWarningOffset = sessionWarningOffset,
                OfflineAccessDuration = offlineAccessDuration,
            };
            await _sessionExpirationRepository.PutAsync(requestedDurations);
        }
    }

    public Task LoggingOutAsync()
    {
        // Singleton so save to global storage here
        return _updateSemaphore.RunAsync(() => _sessionExpirationRepository.PutAsync(null));
    }

    /// <summary>
    /// Despite their names, the parameters are the session duration, warning offset and offline
    /// access duration; they are only copied, so UpdateExpirations must run afterwards for the
    /// instants to change.
    /// </summary>
    private void UpdateSessionDurations(TimeSpan sessionExpiryTime, TimeSpan sessionWarningTime, TimeSpan offlineAccessTime)
    {
        lock (_lock)
        {
            _sessionDuration = sessionExpiryTime;
            _warningOffset = sessionWarningTime;
            _offlineAccessDuration = offlineAccessTime;
        }
    }

    // Assumes the sessionExpiryTime and sessionWarningTime has been updated
    private void UpdateExpirations()
    {
        lock (_lock)
        {
            if (_lastOnlineTime.HasValue)
            {
                // Worked example: online at 10:00, session 8 hours, warning offset -30 minutes and
                // offline 7 days give an expiry of 18:00, a warning at 17:30 and an offline expiry
                // seven days after 10:00. The warning instant is derived from the expiry instant,
                // not from the online time.
                _sessionExpiryTime = _lastOnlineTime.Value.AddTimeSpanSafe(_sessionDuration);
                _sessionWarningTime = _sessionExpiryTime.AddTimeSpanSafe(_warningOffset);
                _offlineExpiryTime = _lastOnlineTime.Value.AddTimeSpanSafe(_offlineAccessDuration);
            }
        }
    }

    private void UpdateTimers(bool shouldNotify = true)
    {
        lock (_lock)
        {
            if (_lastOnlineTime.HasValue)
            {
                // Remaining spans are measured from the provider's current local time, so an
                // instant already reached gives a zero or negative span.
                var sessionExpiryDelta = _sessionExpiryTime - _timeProvider.GetLocalNow();
                var warningDelta = _sessionWarningTime - _timeProvider.GetLocalNow();
                var offlineExpiryDelta = _offlineExpiryTime - _timeProvider.GetLocalNow();
                
                UpdateTimerUnsafe(_expiryTimer, sessionExpiryDelta);
                UpdateTimerUnsafe(_warningTimer, warningDelta);
                UpdateTimerUnsafe(_offlineAccessAvailableTimer, offlineExpiryDelta);
            }
        }
        
        // Update in case we went through a transition just as the timer was due to fire
        UpdateCurrentStatus(shouldNotify);
    }

    /// <summary>
    /// Callers must hold _lock, and the only caller, UpdateTimers, does. A positive remainder
    /// schedules the timer for that span (an expiry 5 minutes ahead schedules 5 minutes); a zero or
    /// negative remainder stops the timer.
    /// </summary>
    private void UpdateTimerUnsafe(ITimer timer, TimeSpan timeRemaining)
    {
        if (timeRemaining.TotalMilliseconds > 0)
        {
            timer.SchedulePeriodically(timeRemaining);
        }
        else
        {
            timer.Stop();
        }
    }

    private void ExpiryTimerElapsed(object? state)
    {
        // All three callbacks do the same work: they recompute status under the semaphore, which
        // raises the change event if the elapsed instant moved the status.
        _updateSemaphore.Run(() =>
        {
            UpdateCurrentStatus();
        });
    }

    private void WarningTimerElapsed(object? state)
    {
        _updateSemaphore.Run(() =>
        {
            UpdateCurrentStatus();
        });
    }

    private void OfflineAccessTimerElapsed(object? state)
    {
        _updateSemaphore.Run(() =>
        {
            UpdateCurrentStatus();
        });
    }

    private void UpdateCurrentStatus(bool shouldNotify = true)
    {
        bool changed;
        lock (_lock)
        {
            var expiryTime = _sessionExpiryTime;
            var warningTime = _sessionWarningTime;
            var offlineExpiryTime = _offlineExpiryTime;
            var oldStatus = _currentStatus;
            
            // Checks run from most to least severe, so the first passed instant wins. Example: at
            // 18:10, with expiry 18:00, warning 17:30 and offline expiry days away, the status is
            // Expired, not ExpiringSoon.
            if (offlineExpiryTime < _timeProvider.GetLocalNow())
            {
                // Both very close to each other anyway
                _currentStatus = SessionTimerStatus.OfflineAccessExpired;
            }
            else if (expiryTime < _timeProvider.GetLocalNow())
            {
                _currentStatus = SessionTimerStatus.Expired;
            }
            else if (warningTime < _timeProvider.GetLocalNow())
            {
                _currentStatus = SessionTimerStatus.ExpiringSoon;
            }
            else
            {
                _currentStatus = SessionTimerStatus.Valid;
            }

            // This is ok because we get a new instance for changes (e.g. we don't set a property on the status enum)
            changed = _currentStatus != oldStatus;
        }

        // We only want to notify on changes (and not updates) due to the spurious times an event could be triggered
        // Do not notify if this is the initial state, since there has clearly been no change.
        if (changed && shouldNotify)
        {
            // Raised outside _lock; the argument is CurrentStatus, read afresh under the lock.
            SessionTimerStatusChanged?.Invoke(this, CurrentStatus);
        }
    }

    public Task UnloadGlobalStorageAsync()
    {
        var shared = new SavedSessionExpiration();

        lock (_lock)
        {
            shared.SessionDuration = _sessionDuration;
            shared.SessionWarningOffset = _warningOffset;
            shared.OfflineAccessDuration = _offlineAccessDuration;
        }

        // Disposes the three timers created in the constructor; the method does no asynchronous
        // work and returns an already completed task.
        _expiryTimer.Dispose();
        _warningTimer.Dispose();
        _offlineAccessAvailableTimer.Dispose();
        
        return Task.CompletedTask;
    }
}
