/*
 * Keeps one CommsStatus derived from login state and the last reported operation outcome, and
 * raises StatusChanged when that status moves. Network change events, outcome reports from the
 * HTTP status handler, and session end all go through RefreshStatusLocked. Under one lock it
 * updates state, recomputes the status, records and persists the disconnect time and adjusts the
 * poller, then it raises the event outside the lock. LoadAsync restores the persisted disconnect
 * time, and Dispose detaches from network events, disposes the poller and turns later refreshes
 * into no-ops.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Comms.Internal.Poller;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Status;

public class CommsStatusManager : ICommsStatusManager, ISessionAware, IShutdownAware
{
    private readonly ILogger<CommsStatusManager> _logger;
    private readonly ICommsStatusPoller _commsStatusPoller;
    private readonly IUserSessionService _sessionService;
    private readonly INetworkInfoService _networkInfoService;
    private readonly ICommsStatusDisconnectInfoRepository _commsStatusDisconnectInfoRepository;

    /// <summary>
    /// All mutable fields below are read and written only while holding _lock.
    /// </summary>
    private bool _isLoggedIn;
    /// <summary>
    /// Kept only for the change object; the status calculation does not consult it.
    /// </summary>
    private INetworkConnectionInfo _network;
    private CommsOperationOutcome? _lastOutcome;
    private bool _isDisposed;
    private CommsStatus _status;
    private DateTimeOffset? _disconnectedAt;

    private readonly object _lock = new();

    public CommsStatusManager(
        ILogger<CommsStatusManager> logger,
        ICommsStatusPoller commsStatusPoller,
        IUserSessionService sessionService,
        INetworkInfoService networkInfoService,
        ICommsStatusDisconnectInfoRepository commsStatusDisconnectInfoRepository)
    {
        _logger = logger;
        _commsStatusPoller = commsStatusPoller;
        _sessionService = sessionService;
        _networkInfoService = networkInfoService;
        _commsStatusDisconnectInfoRepository = commsStatusDisconnectInfoRepository;

        _status = CommsStatus.NotLoggedIn;

        // Subscribing before reading CurrentConnection means a change that lands right after the
        // read still triggers a refresh.
        _networkInfoService.ConnectionChanged += OnNetworkConnectionChange;
        _network = _networkInfoService.CurrentConnection;
    }

    public CommsStatus Status
    {
        get
        {
            lock (_lock)
            {
                return _status;
            }
        }
    }

    public DateTimeOffset? DisconnectedAt
    {
        get
        {
            lock (_lock)
            {
                return _disconnectedAt;
            }
        }
    }

    public event EventHandler<CommsStatusChange>? StatusChanged;

    private void OnNetworkConnectionChange(object? source, EventArgs args)
    {
        void Action()
        {
            _network = _networkInfoService.CurrentConnection;
        }

        RefreshStatusLocked(Action, true);
    }

    public void NotifyCommsOperationOutcome(CommsOperationOutcome outcome)
    {
        void Action()
        {
            _lastOutcome = outcome;
        }

        RefreshStatusLocked(Action, true);
    }

    /// <summary>
    /// The state change runs inside the lock, so updating and recomputing happen as one step. The
    /// event is raised after the lock is released, so subscriber code never runs while the lock is
    /// held.
    /// </summary>
    private void RefreshStatusLocked(Action updateStateAction, bool fireChangesInSession)
    {
        CommsAndNetworkStatusChange? statusChange = null;

        lock (_lock)
        {
            // After disposal statusChange stays null, so nothing is updated and no event fires.
            if (!_isDisposed)
            {
                var oldStatus = _status;
                var oldNetwork = _network;

                updateStateAction.Invoke();

                _status = CalculateNewStatus();

                statusChange = new CommsAndNetworkStatusChange(oldStatus, _status, oldNetwork, _network);

                if (statusChange.HasStatusChanged())
                {
                    _logger.LogInformation("Comms status changed: {OldCommsStatus}->{NewCommsStatus}",
                        statusChange.OldStatus,
                        statusChange.NewStatus);
                }

                // record disconnected time if needed
                RecordDisconnectedTimeUnsafe(statusChange);

                // Runs on every refresh, whether or not the status changed.
                statusChange.UpdatePolling(_commsStatusPoller);
            }
        }

        if (statusChange != null && statusChange.HasStatusChanged())
        {
            FireStatusChanged(statusChange, fireChangesInSession);
        }
    }

    /// <summary>
    /// Must be called while holding _lock. Trace: when Connected becomes ConnectionFailing, the
    /// current time is recorded and persisted; a following switch to AuthenticationFailing keeps
    /// that first time; a return to Connected clears it and persists the cleared value. NotLoggedIn
    /// clears the time in memory only.
    /// </summary>
    private void RecordDisconnectedTimeUnsafe(CommsStatusChange statusChange)
    {
        if (statusChange.HasStatusChanged())
        {
            switch (statusChange.NewStatus)
            {
                case CommsStatus.NotLoggedIn:
                    _disconnectedAt = null;
                    break;

                case CommsStatus.Connected:
                    if (_disconnectedAt != null)
                    {
                        // we have reconnected
                        _disconnectedAt = null;
                        // _disconnectedAt is already null here, so the saved record carries no
                        // disconnect time.
                        SaveDisconnectedTime(new CommsStatusDisconnectInfo(_disconnectedAt));
                    }

                    break;

                case CommsStatus.ConnectionFailing:
                case CommsStatus.AuthenticationFailing:
                    if (_disconnectedAt == null)
                    {
                        // we have just been disconnected
                        _disconnectedAt = DateTimeOffset.Now;
                        SaveDisconnectedTime(new CommsStatusDisconnectInfo(_disconnectedAt));
                    }

                    break;

                default:
                    // Any other status value throws inside the lock.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    private void SaveDisconnectedTime(CommsStatusDisconnectInfo info)
    {
        // PutAsync is not awaited here, so its result or failure does not reach this method.
        _sessionService.FireAndForgetInSession(_ => { return _commsStatusDisconnectInfoRepository.PutAsync(info); },
            true);
    }

    /// <summary>
    /// The result depends only on _isLoggedIn and _lastOutcome. The default arm also covers a null
    /// outcome, so a session with no reported outcome counts as Connected.
    /// </summary>
    private CommsStatus CalculateNewStatus()
    {
        CommsStatus newStatus;

        if (!_isLoggedIn)
        {
            newStatus = CommsStatus.NotLoggedIn;
        }
        else
        {
            newStatus = _lastOutcome switch
            {
                CommsOperationOutcome.Error => CommsStatus.ConnectionFailing,
                CommsOperationOutcome.AuthenticationFailure => CommsStatus.AuthenticationFailing,
                _ => CommsStatus.Connected
            };
        }

        return newStatus;
    }

    private void FireStatusChanged(CommsStatusChange statusChange, bool fireChangeInSession)
    {
        // SessionEnding passes false, so subscribers are invoked synchronously and see NotLoggedIn
        // before SessionEnding returns.
        if (fireChangeInSession)
        {
            _sessionService.FireAndForgetInSession(_ =>
            {
                StatusChanged?.Invoke(this, statusChange);
                return Task.CompletedTask;
            }, false);
        }
        else
        {
            StatusChanged?.Invoke(this, statusChange);
        }
    }

    /// <summary>
    /// Only starts the poller; status changes come later through outcome reports.
    /// </summary>
    public void CheckConnection()
    {
        _commsStatusPoller.Start();
    }

    public async Task LoadAsync()
    {
        // The repository read happens outside the lock; only the assignment is guarded, and no
        // status recompute follows.
        var info = await _commsStatusDisconnectInfoRepository.TryGetAsync();
        lock (_lock)
        {
            _disconnectedAt = info?.DisconnectedAt;
        }
    }

    public void SessionStarted()
    {
        // Only sets the flag; Status is recomputed at the next network change, outcome report or
        // session end.
        lock (_lock)
        {
            _isLoggedIn = true;
        }
    }

    public void SessionEnding()
    {
        // Passes false so the change is raised directly rather than through the session service.
        RefreshStatusLocked(Action, false);

        void Action()
        {
            _isLoggedIn = false;
        }
    }

    public Task ShutdownAsync()
    {
        Dispose();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Repeat calls are no-ops after the first because of _isDisposed. The status is reset to
    /// NotLoggedIn without raising StatusChanged.
    /// </summary>
    public void Dispose()
    {
        _logger.LogInformation("Disposing CommsStatusManager");

        lock (_lock)
        {
            if (!_isDisposed)
            {
                _logger.LogInformation("Disposing comms status manager");

                _networkInfoService.ConnectionChanged -= OnNetworkConnectionChange;

                _commsStatusPoller.Dispose();

                _status = CommsStatus.NotLoggedIn;
                _isDisposed = true;
            }
        }

        _logger.LogInformation("Disposed CommsStatusManager");
    }
}
