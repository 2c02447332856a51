/*
 * Keeps the state of one dispatch-system session for the responder's unit and runs the book-on,
 * book-off and monitor-area requests inside the session service. Each request marks its pending
 * transaction as started and then as sent. The transaction completes when the server's session
 * update arrives in UpdateFromCurrentSession, or when the request fails or the session ends. All
 * mutable state changes under one lock, through Update. Update gathers the state and session
 * change events and raises them only after the lock is released. A failed request puts the local
 * state back to the state last reported by the server.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models;

using System.Collections.Generic;
using Cad;
using Core.DataModel.Services.Base.Updates;
using Core.GatewayClients.Generated.Cad;
using Infrastructure.Identity.Session;
using Infrastructure.Logging.Logger;
using Infrastructure.Logging.Scope;
using Infrastructure.Util.AwaitableItem;
using Infrastructure.Util.Extensions;
using Internal.Models.MonitorAreas;
using Internal.Repositories;
using Internal.Services;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.MonitorAreas;
using Pelravel.Responder.Cad.Services.Models.Session;
using Models.Session;
using ILogger = Microsoft.Extensions.Logging.ILogger;

public partial class CadCurrentSession : ICadCurrentSessionInternal
{
    /// <summary>
    /// Guards every state field; taken by Update and by the CadState and Session getters, and
    /// exposed through Lock.
    /// </summary>
    private readonly object _lock = new();
    private readonly ICadContextInternal _cadContext;
    private readonly ICadBookOnParamsRepository _bookOnParamsRepository;
    private readonly ICadMonitorAreasRepository _monitorAreasRepository;
    /// <summary>
    /// Holds the current session; GetSessionAsync waits on it until Set is called, Reset clears it,
    /// and Cancel is used when the login session ends.
    /// </summary>
    private readonly IAwaitableItem<CadSession> _awaitableSession = new AwaitableItem<CadSession>();
    private readonly ILogger<CadCurrentSession> _logger;
    private readonly PendingMonitorAreasTransaction _pendingMonitorAreasTransaction;
    /// <summary>
    /// Last session status reported by the server; the starting value _3 falls to the default arm
    /// of ToCadState and maps to BadState. A failed request reverts the local state to this value.
    /// </summary>
    private SessionStatusAndContentsSessionStatus _serverState = SessionStatusAndContentsSessionStatus._3;
    private CadState _cadState = CadState.NotBookedOn;
    /// <summary>
    /// Null means no request has finished since the last Unload, and GetLastResult reports success.
    /// </summary>
    private CadResult? _lastResult;
    private CadBookOnParams? _currentBookOnParams;
    /// <summary>
    /// Areas that were loaded from or written to the repository; used to skip unchanged sends and
    /// to resend areas after a book-on.
    /// </summary>
    private ICollection<string>? _savedMonitorAreas;
    /// <summary>
    /// Set by SessionEnding and cleared by LoadBookOnParamsAsync; while it is set, failed results
    /// do not revert the state.
    /// </summary>
    private bool _loginSessionEnding;

    public CadCurrentSession(ICadContextInternal context,
        ICadBookOnParamsRepository bookOnParamsRepository,
        ILogger<CadCurrentSession> logger,
        ICadMonitorAreasRepository monitorAreasRepository)
    {
        _cadContext = context;
        _bookOnParamsRepository = bookOnParamsRepository;
        _logger = logger;
        _monitorAreasRepository = monitorAreasRepository;

        // Both transactions get the responses service and this instance; their Result tasks are
        // what the book-on and book-off calls await.
        _cadBookOnPendingTransaction = new CadSessionPendingTransaction<CadBookOnParams>(_cadContext.ResponsesService, this);
        _cadBookOffPendingTransaction = new CadSessionPendingTransaction<bool>(_cadContext.ResponsesService, this);
        _pendingMonitorAreasTransaction = new PendingMonitorAreasTransaction(this);
    }

    public object Lock => _lock;

    public CadState CadState
    {
        get { lock (_lock) return _cadState; }
        // Goes through UpdateState, so the change happens under the lock and CadStateChanged fires
        // only after the lock is released.
        private set => UpdateState(value);
    }

    public ICadSession? Session { get { lock (_lock) return _awaitableSession.Value; } }

    public event EventHandler<CadState>? CadStateChanged;
    public event EventHandler? SessionChanged;

    public CadBookOnParams? BookOnParams => _currentBookOnParams;

    public IPendingMonitorAreasTransaction PendingMonitorAreasTransaction => _pendingMonitorAreasTransaction;

    public CadResult GetLastResult()
    {
        // Returns a success result when nothing is recorded, so callers never receive null.
        return _lastResult ?? CadResult.Successful();
    }

    public bool IsInMonitorAreas(string areaKey)
    {
        if (string.IsNullOrEmpty(areaKey))
        {
            return false;
        }

        // Returns false when there is no current session.
        return Session?.MonitorAreas.Contains(areaKey) ?? false;
    }

    public Task<CadBookedOnUnitStatus?> GetBookedOnUnitStatusAsync()
    {
        // Passes the cancellable overload to the session service, which supplies the token.
        return _cadContext.SessionService.RunInSessionAsync(GetBookedOnUnitStatusAsync, true);
    }

    public async Task<CadBookedOnUnitStatus?> GetBookedOnUnitStatusAsync(CancellationToken cancellationToken)
    {
        try
        {
            var unitStatus = await _cadContext.CadClient.GetMyUnitAsync(cancellationToken);
            var result = unitStatus.ToBookedOnUnitStatus();
            // The unit status from the server does not carry the role, so it is taken from the
            // stored book-on params and stays null if none are loaded.
            result.RoleId = _currentBookOnParams?.UserParams?.RoleId;
            return result;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Error getting my cad unit");
            // Any failure, cancellation included, is logged and returned as null instead of being
            // thrown.
            return null;
        }
    }

    public Task RetryBookOnAsync()
    {
        // Repeats the last book-on with the stored user params and the stored
        // remove-previous-session flag.
        return BookOnAsync(BookOnParams.UserParams, BookOnParams.RemovePreviousSession);
    }


    public Task RetryBookOnAndRemovePreviousSessionAsync()
    {
        // Same as a retry, but always asks the server to remove the previous session.
        return BookOnAsync(BookOnParams.UserParams, true);
    }

    public Task BookOnAsync(CadBookOnUserParams bookOnUserParams, bool removePreviousSession)
    {
        return _cadContext.SessionService.RunInSessionAsync(
            token => BookOnAsyncUnsafe(bookOnUserParams, removePreviousSession, token), true);
    }

    public Task SetMonitorAreasAsync(ICollection<string> monitorAreaKeys)
    {
        return _cadContext.SessionService.RunInSessionAsync(
            token => SetMonitorAreasUnsafeAsync(monitorAreaKeys, token), true);
    }

    private async Task SetMonitorAreasUnsafeAsync(ICollection<string> monitorAreaKeys, CancellationToken cancellationToken)
    {
        // When the saved areas already hold the same contents, nothing is sent or saved. A null
        // saved set always leads to a send.
        if (_savedMonitorAreas != null && _savedMonitorAreas.AreContentsEqual(monitorAreaKeys))
        {
            return;
        }

        await SendMonitorAreasUnsafeAsync(monitorAreaKeys, cancellationToken);

        // Areas are saved only when the send recorded no error. A failed send therefore leaves the
        // earlier saved set unchanged.
        if (!_pendingMonitorAreasTransaction.HasError)
        {
            await SaveMonitorAreasAsync(monitorAreaKeys);
        }
    }

    private async Task SendMonitorAreasUnsafeAsync(ICollection<string> monitorAreaKeys,
        CancellationToken cancellationToken)
    {
        // The keys are copied into a HashSet, so duplicates collapse, and they are paired with the
        // current session's coverage areas, which are null when there is no session.
        var pendingMonitorAreasValue = new PendingMonitorAreasValue(
            new HashSet<string>(monitorAreaKeys),
            Session?.CoverageAreas
        );

        try
        {
            _pendingMonitorAreasTransaction.NotifyTransactionStarting(pendingMonitorAreasValue);

            await _cadContext.CadClient.SetMonitorAreasAsync(pendingMonitorAreasValue.TransactionType, cancellationToken);

            // Marks only that the request was sent; the transaction finishes when the next server
            // session update arrives.
            _pendingMonitorAreasTransaction.NotifyTransactionSendComplete();
        }
        catch (Exception exception)
        {
            // Send errors are not rethrown; callers check HasError on the transaction instead.
            _pendingMonitorAreasTransaction.NotifyEndTransactionError(exception.Message);
        }
    }

    private async Task TrySendSavedMonitorAreasUnsafeAsync(CancellationToken cancellationToken)
    {
        if (_savedMonitorAreas != null)
        {
            // Used after a successful book-on so that the server gets the user's previously chosen
            // areas again.
            await SendMonitorAreasUnsafeAsync(_savedMonitorAreas, cancellationToken);
        }
    }

    private async Task BookOnAsyncUnsafe(CadBookOnUserParams bookOnUserParams, bool removePreviousSession,
        CancellationToken cancellationToken)
    {
        // The state goes to BookingOn before the request is sent. The params are stored before the
        // request, so a later retry can reuse them even if this attempt fails.
        CadState = CadState.BookingOn;
        _currentBookOnParams = new CadBookOnParams { UserParams = bookOnUserParams, RemovePreviousSession = removePreviousSession };

        var result = await RunBookOnTransactionAsync(_currentBookOnParams, cancellationToken);

        // A failed result reverts CadState to the last server state, unless the login session is
        // ending.
        SetLastResult(result);

        if (result.Success)
        {
            // Params are saved and areas resent only on success; a failure is only logged.
            await SaveBookOnParamsAsync(_currentBookOnParams.UserParams);
            await TrySendSavedMonitorAreasUnsafeAsync(cancellationToken);
        }
        else
        {
            _logger.LogWarning("Received error CAD result {code}, {error}", result.ErrorCode, result.Message);
        }
    }
    
    private async Task<CadResult> RunBookOnTransactionAsync(CadBookOnParams bookOnParams, CancellationToken cancellationToken)
    {
        try
        {
            // The transaction is started before the network call, so a server update that arrives
            // during the call can complete it.
            _cadBookOnPendingTransaction.NotifyTransactionStarting(bookOnParams);

            var sessionId = await _cadContext.CadClient.BookOnAsync(bookOnParams.UserParams, bookOnParams.RemovePreviousSession, cancellationToken);

            _cadBookOnPendingTransaction.NotifyTransactionSendComplete(sessionId);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Error in book on transaction");

            _cadBookOnPendingTransaction.NotifyEndTransactionError(exception);
        }

        // Waits until the server reports a session with status _2, or until the transaction ends
        // in error or is reset. Returning from BookOnAsync does not by itself complete it.
        return await _cadBookOnPendingTransaction.Result.Task;
    }

    private async Task SaveBookOnParamsAsync(CadBookOnUserParams bookOnParams)
    {
        try
        {
            // Save failures are logged only, so book-on still counts as successful.
            await _bookOnParamsRepository.PutAsync(bookOnParams);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error saving book on params");
        }
    }

    private async Task SaveMonitorAreasAsync(ICollection<string> monitorAreas)
    {
        try
        {
            await _monitorAreasRepository.PutAsync(monitorAreas);
            // Assigned only after the repository write succeeds, so the in-memory copy never gets
            // ahead of the stored one.
            _savedMonitorAreas = monitorAreas;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error saving monitor areas");
        }
    }

    public Task<CadResult> BookOffAsync(string sessionId, bool keepUnitActive)
    {
        return _cadContext.SessionService.RunInSessionAsync(
            token => BookOffAsyncUnsafe(sessionId, keepUnitActive, token), true);
    }

    private async Task<CadResult> BookOffAsyncUnsafe(string sessionId, bool keepUnitActive, CancellationToken cancellationToken)
    {
        // Unlike book-on, the result is returned to the caller, and a failure also reverts the
        // state through SetLastResult.
        CadState = CadState.BookingOff;

        var result = await RunBookOffTransactionAsync(sessionId, keepUnitActive, cancellationToken);

        SetLastResult(result);

        return result;
    }

    private async Task<CadResult> RunBookOffTransactionAsync(string sessionId, bool keepUnitActive, CancellationToken cancellationToken)
    {
        try
        {
            _cadBookOffPendingTransaction.NotifyTransactionStarting(true);

            var returnedSessionId = await _cadContext.CadClient.BookOffAsync(sessionId, keepUnitActive, cancellationToken);

            _cadBookOffPendingTransaction.NotifyTransactionSendComplete(returnedSessionId);
        }
        catch (TaskCanceledException)
        {
            // A cancelled request is treated as if the server update had completed, not as an
            // error.
            _cadBookOffPendingTransaction.NotifyTransactionUpdateComplete();
        }
        catch (Exception exception)
        {
            _cadBookOffPendingTransaction.NotifyEndTransactionError(exception);
        }

        // Completes when an update with no session arrives, when the login session ends, or when
        // the request fails.
        return await _cadBookOffPendingTransaction.Result.Task;
    }

    public async Task<ICadSession> GetSessionAsync(CancellationToken cancellationToken)
    {
        return await _awaitableSession.GetValueAsync(cancellationToken);
    }

    public void UpdateFromCurrentSession(SessionStatusAndContents currentSessionDto)
    {
        Update(context => UpdateFromCurrentSession(currentSessionDto, context));
    }

    public void UpdateFromCurrentSession(SessionStatusAndContents currentSessionDto, ICadUpdateContext updateContext)
    {
        // Both the wrapper and its Session may be null, and each case is treated as no session on
        // the server.
        var sessionDto = currentSessionDto?.Session;

        var existingSession = _awaitableSession.Value;

        using (_logger.NewScope(scope =>
        {
            scope.AddProperty("oldSessionId", existingSession?.Id)
                .AddProperty("newSessionId", sessionDto?.SessionId);
        }, true))
        {
            // A missing status becomes _3, which maps to BadState.
            _serverState = currentSessionDto?.SessionStatus ?? SessionStatusAndContentsSessionStatus._3;

            // The state is updated before the session object is chosen, using the status just
            // received.
            UpdateState(_serverState, updateContext);

            CadSession? session;

            if (sessionDto == null) // server has no active cad session so ignore any existing session
            {
                _logger.LogInformation("No session DTO, removing CAD session");

                session = null;
            }
            else if (existingSession == null) // no existing session so create new one
            {
                _logger.LogInformation("No existing session to update, creating new CAD session");

                session = ToSession(sessionDto, updateContext);
            }
            else if (existingSession.TryUpdateFromDto(sessionDto, updateContext)) // existing session updated to match DTO
            {
                _logger.LogInformation("Updated existing CAD session");

                session = existingSession;
            }
            else // no existing session matching DTO so create new one
            {
                _logger.LogInformation("Existing session does not match DTO session ID, creating new CAD session");

                session = ToSession(sessionDto, updateContext);
            }

            if (session != null)
            {
                _awaitableSession.Set(session);

                // Any arrival of a session completes a pending monitor-areas transaction.
                _pendingMonitorAreasTransaction.NotifyTransactionUpdateComplete(updateContext);

                // The book-on transaction completes only when a session is present and the server
                // status is _2.
                if (_serverState == SessionStatusAndContentsSessionStatus._2)
                {
                    _cadBookOnPendingTransaction.NotifyTransactionUpdateComplete(updateContext);
                }
            }
            else
            {
                // With no session, pending book-on and monitor-area work is reset, while book-off
                // counts as completed.
                _awaitableSession.Reset();
                _pendingMonitorAreasTransaction.Reset(updateContext);
                _cadBookOnPendingTransaction.Reset(updateContext);
                _cadBookOffPendingTransaction.NotifyTransactionUpdateComplete(updateContext);
            }
        }

        // Raised on every update, even when the same session object was kept, and queued until the
        // lock is released.
        FireSessionChanged(updateContext);
    }

    public async Task LoadBookOnParamsAsync()
    {
        // A new login clears the ending flag, so failures revert the state again.
        _loginSessionEnding = false;

        var bookOnParams = await _bookOnParamsRepository.TryGetAsync();

        // Replaces any stored params; RemovePreviousSession keeps its default value.
        _currentBookOnParams = new CadBookOnParams { UserParams = bookOnParams };
    }

    public async Task LoadMonitorAreasAsync()
    {
        _savedMonitorAreas = await _monitorAreasRepository.TryGetAsync();
    }

    public void SessionEnding()
    {
        Update(SessionEnding);
    }

    private void SessionEnding(ICadUpdateContext context)
    {
        // The flag is set before the transactions are failed, so the failed results they produce
        // leave the state as it is.
        _loginSessionEnding = true;
        _cadBookOffPendingTransaction.NotifyEndTransactionError(context);
        _cadBookOnPendingTransaction.NotifyEndTransactionError(context);

        // Cancels waiters in GetSessionAsync instead of leaving them blocked.
        _awaitableSession.Cancel();
    }

    public void Unload()
    {
        Update(Unload);
    }

    private void Unload(ICadUpdateContext updateContext)
    {
        // Clears the session and results but keeps the loaded book-on params and saved monitor
        // areas.
        _awaitableSession.Reset();
        UpdateState(CadState.NotBookedOn, updateContext);
        _serverState = SessionStatusAndContentsSessionStatus._3;
        _lastResult = null;
        _pendingMonitorAreasTransaction.Reset(updateContext);
    }

    private void SetLastResult(CadResult? result)
    {
        Update(context => SetLastResult(result, context));
    }

    private void SetLastResult(CadResult? result, ICadUpdateContext updateContext)
    {
        _lastResult = result;

        // For example, a failed book-off while logged in returns BookingOff to the server's state,
        // such as BookedOn for _2. During SessionEnding the state is left unchanged.
        if (_lastResult is { Success: false } && !_loginSessionEnding)
        {
            RevertStateToServerState(updateContext);
        }
    }

    private void RevertStateToServerState(ICadUpdateContext updateContext)
    {
        UpdateState(_serverState, updateContext);
    }

    private void UpdateState(CadState state)
    {
        Update(context => UpdateState(state, context));
    }

    private void UpdateState(SessionStatusAndContentsSessionStatus serverState, ICadUpdateContext updateContext)
    {
        UpdateState(ToCadState(serverState), updateContext);
    }

    private void UpdateState(CadState cadState, ICadUpdateContext updateContext)
    {
        // Events fire only on real changes, so setting the same state twice raises nothing.
        if (_cadState != cadState)
        {
            _logger.LogInformation(
                "Updating CadState from {OldCadState} to {NewCadState}", _cadState, cadState);

            _cadState = cadState;
            FireCadStateChanged(cadState, updateContext);
        }
    }

    private CadState ToCadState(SessionStatusAndContentsSessionStatus sessionStatus)
    {
        // Only _0, _1 and _2 have their own states; _3 and any other value become BadState.
        return sessionStatus switch
        {
            SessionStatusAndContentsSessionStatus._2 => CadState.BookedOn,
            SessionStatusAndContentsSessionStatus._0 => CadState.BookingOn,
            SessionStatusAndContentsSessionStatus._1 => CadState.BookingOff,
            _ => CadState.BadState
        };
    }

    private CadSession ToSession(Core.GatewayClients.Generated.Cad.Session sessionDto, ICadUpdateContext updateContext)
    {
        // The session is built with only its ID and then filled from the DTO through the same path
        // used for updates.
        var session = new CadSession(this, _cadContext, sessionDto.SessionId);

        session.TryUpdateFromDto(sessionDto, updateContext);

        return session;
    }

    private void FireCadStateChanged(CadState state, ICadUpdateContext updateContext)
    {
        // Queued on the context rather than invoked, so handlers run outside the lock.
        updateContext.FireEventPostUpdate(CadStateChanged, this, state);
    }

    private void FireSessionChanged(ICadUpdateContext updateContext)
    {
        updateContext.FireEventPostUpdate(SessionChanged, this);
    }

    protected void Update(Action<ICadUpdateContext> update)
    {
        // A fresh context per call collects events during the update. They run after the lock is
        // released, so handlers can call back into this class without deadlocking.
        var updateContext = new CadUpdateContext();

        lock (_lock)
        {
            update.Invoke(updateContext);
        }

        updateContext.RunPostUpdateActions();
    }

    protected T? Update<T>(Func<ICadUpdateContext, T?> update)
    {
        T? result = default;

        // The result is captured through the closure, because the non-generic Update returns
        // nothing.
        Update(context => { result = update(context); });

        return result;
    }
}
