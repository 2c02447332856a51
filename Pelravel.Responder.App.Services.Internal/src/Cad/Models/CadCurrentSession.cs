/*
 * Keeps one CAD session's local state in step with the server and funnels every change through
 * Update. Update holds the lock while state is changed and raises the queued events only after the
 * lock is released. Book-on, book-off and monitor-area changes run through the session service,
 * send a request and then wait on a pending transaction. UpdateFromCurrentSession completes those
 * transactions when the server reports the resulting session. A failed book-on or book-off puts
 * CadState back to the last status the server reported. Saved monitor areas and book-on parameters
 * are read from user preferences and written back when they change.
 */
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.MonitorAreas;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Session;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using CadBookOnParams = Pelravel.Responder.App.Services.Cad.Models.CadBookOnParams;
using ICadCurrentSession = Pelravel.Responder.App.Services.Cad.Models.ICadCurrentSession;
using ICadSession = Pelravel.Responder.App.Services.Cad.Models.Session.ICadSession;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.App.Services.Internal.Cad.Models.MonitorAreas;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

public partial class CadCurrentSession : ICadCurrentSessionInternal
{
    /// <summary>
    /// Holds the monitor areas chosen during a book-on. While that set is non-empty, monitor areas
    /// arriving from the server are merged into it instead of replacing the saved preferences.
    /// </summary>
    private sealed class BookingOnState
    {
        /// <summary>
        /// Are we currently booking on?
        /// </summary>
        private bool IsBookingOn { get; set; }

        /// <summary>
        /// The monitor areas we chose ourselves to book on with.
        /// Empty whilst not changing monitor areas manually. 
        /// </summary>
        public HashSet<string> MonitorAreas { get; private set; }

        /// <summary>
        /// Whilst booking on with monitor areas of our own choosing, monitor areas received
        /// from the server are added to that list instead of being accepted.
        /// </summary>
        public bool CanAcceptSession => !IsBookingOn || MonitorAreas.Count == 0;

        /// <summary>
        /// Always replaces MonitorAreas with a fresh set. Parameters that are not
        /// CadBookedOnWithMonitorAreas give an empty set, so CanAcceptSession stays true during
        /// that book-on.
        /// </summary>
        public void StartBookingOn(CadBookOnUserParams bookOnUserParams)
        {
            IsBookingOn = true;
            MonitorAreas = GetMonitorAreasFromBookOnUserParams(bookOnUserParams);
        }

        public void FinishBookingOn()
        {
            IsBookingOn = false;
            // MonitorAreas is still null until StartBookingOn has run once, and SessionEnding can
            // call this before that happens.
            MonitorAreas?.Clear();
        }

        /// <summary>
        /// The union removes duplicates. For example, a chosen set {A,B} and server keys [B,C]
        /// become {A,B,C}, which is what is sent after a successful book-on.
        /// </summary>
        public void AddServerDefinedMonitorAreas(List<string> monitorAreaKeys, ICadUpdateContext updateContext)
        {
            MonitorAreas.UnionWith(monitorAreaKeys);
        }


        private static HashSet<string> GetMonitorAreasFromBookOnUserParams(CadBookOnUserParams bookOnUserParams)
        {
            HashSet<string> monitorAreas = new HashSet<string>();
            if (bookOnUserParams is CadBookedOnWithMonitorAreas cadBookedOnWithMonitorAreas)
            {
                cadBookedOnWithMonitorAreas.MonitorAreas.ForEach(m => monitorAreas.Add(m));
            }

            return monitorAreas;
        }
    }

    /// <summary>
    /// Guards _cadState, _awaitableSession and the other fields that Update changes. The CadState
    /// and Session getters take it as well, so they never read a half-applied update.
    /// </summary>
    private readonly Lock _lock = new();
    private readonly ICadContextInternal _cadContext;
    private readonly IUserPreferencesService _userPreferencesService;
    /// <summary>
    /// GetSessionAsync awaits this value. It is Reset when the server drops the session and
    /// Cancelled when the login session ends.
    /// </summary>
    private readonly IAwaitableItem<CadSession> _awaitableSession = new AwaitableItem<CadSession>();
    private readonly ILogger<CadCurrentSession> _logger;
    private readonly PendingMonitorAreasTransaction _pendingMonitorAreasTransaction;
    private readonly BookingOnState _bookingOnState = new();

    /// <summary>
    /// Last session status reported by the server. The default DeactivatedUnchangedLocation maps to
    /// BookedOff. A failed book-on or book-off reverts CadState to this value.
    /// </summary>
    private SessionStatusAndContentsSessionStatus _serverState = SessionStatusAndContentsSessionStatus.DeactivatedUnchangedLocation;
    private CadState _cadState = CadState.BookedOff;
    private readonly CadSessionPendingTransaction<CadBookOnParams> _cadBookOnPendingTransaction;
    private readonly CadSessionPendingTransaction<bool> _cadBookOffPendingTransaction;

    /// <summary>
    /// Null means no transaction has finished since the last Unload, and GetLastResult then reports
    /// success.
    /// </summary>
    private CadResult _lastResult;
    private Pelravel.Responder.App.Services.Cad.Models.CadBookOnParams _currentBookOnParams;
    /// <summary>
    /// Mirrors the preference store. It is loaded by LoadSavedPreferences and replaced only by
    /// server sessions whose monitor areas, minus coverage areas, differ from it.
    /// </summary>
    private ICollection<string> _savedMonitorAreas;
    /// <summary>
    /// While true, a failed result no longer reverts CadState. SessionEnding sets it and
    /// LoadSavedPreferences clears it.
    /// </summary>
    private bool _loginSessionEnding;

    public event EventHandler<CadState> CadStateChanged;
    public event EventHandler SessionChanged;
    public event EventHandler? BookOnFailed;

    public CadCurrentSession(
        ICadContextInternal context,
        IUserPreferencesService userPreferencesService,
        ILogger<CadCurrentSession> logger)
    {
        _cadContext = context;
        _logger = logger;
        _userPreferencesService = userPreferencesService;

        // Both transactions are handed this instance. RunBookOnTransactionAsync and
        // RunBookOffTransactionAsync await their Result tasks, which server updates, resets or
        // SessionEnding complete.
        _cadBookOnPendingTransaction = new CadSessionPendingTransaction<CadBookOnParams>(_cadContext.ResponsesService, this);
        _cadBookOffPendingTransaction = new CadSessionPendingTransaction<bool>(_cadContext.ResponsesService, this);
        _pendingMonitorAreasTransaction = new PendingMonitorAreasTransaction(this);
    }

    public Lock Lock => _lock;

    public CadState CadState
    {
        get
        {
            using var _ = _lock.EnterScope();
            return _cadState;
        }

        // Setting the property goes through Update, so the lock is taken and CadStateChanged is
        // raised only after the lock is released, and only when the value actually changes.
        private set => UpdateState(value);
    }

    public ICadSession? Session
    {
        get
        {
            using var _ = _lock.EnterScope();
            return _awaitableSession.Value;
        }
    }

    public CadBookOnParams BookOnParams => _currentBookOnParams;
    public IPendingMonitorAreasTransaction PendingMonitorAreasTransaction => _pendingMonitorAreasTransaction;

    public CadResult GetLastResult()
    {
        return _lastResult ?? CadResult.Successful();
    }

    /// <summary>
    /// Gives false for a null or empty key and when there is no current session.
    /// </summary>
    public bool IsInMonitorAreas(string areaKey) =>  !string.IsNullOrEmpty(areaKey) && (Session?.MonitorAreas.Contains(areaKey) ?? false);

    /// <summary>
    /// Gets the currently Booked On Unit Status from the Cad Client.
    /// </summary>
    /// <returns>The currently booked on unit for this device</returns>
    public Task<CadBookedOnUnitStatus> GetBookedOnUnitStatusAsync() => _cadContext.SessionService.RunInSessionAsync(GetBookedOnUnitStatusAsync);

    /// <summary>
    /// Gives null until LoadSavedPreferences or a book-on has set _currentBookOnParams.
    /// </summary>
    public CadBookedOnWithMonitorAreas GetBookedOnWithMonitorAreas()
    {
        if (_currentBookOnParams == null)
        {
            return null;
        }
        return _currentBookOnParams.UserParams.ToBookedOnWithMonitorAreas(_savedMonitorAreas);
    }

    /// <summary>
    /// Any failure is logged and turned into a null result. RoleId comes from the current book-on
    /// parameters, not from the server response.
    /// </summary>
    private async Task<CadBookedOnUnitStatus> GetBookedOnUnitStatusAsync(CancellationToken cancellationToken)
    {
        try
        {
            var response = await _cadContext.CadClient.GetMyUnitAsync(cancellationToken);
            var unit = response.ToBookedOnUnitStatus(_savedMonitorAreas);
            unit.RoleId = _currentBookOnParams?.UserParams?.RoleId;
            return unit;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error getting my cad unit");
            return null;
        }
    }

    /// <summary>
    /// Reuses the stored parameters. After LoadSavedPreferences alone, RemovePreviousSession keeps
    /// its default value.
    /// </summary>
    public Task RetryBookOnAsync()
    {
        return BookOnAsync( BookOnParams.UserParams, BookOnParams.RemovePreviousSession);
    }

    public Task RetryBookOnAndRemovePreviousSessionAsync()
    {
        return BookOnAsync( BookOnParams.UserParams, true);
    }

    public Task BookOnAsync(CadBookOnUserParams bookOnUserParams, bool removePreviousSession)
    {
        return _cadContext.SessionService.RunInSessionAsync(token => BookOnAsyncUnsafe(bookOnUserParams, removePreviousSession, token));
    }

    public Task SetMonitorAreasAsync(ICollection<string> monitorAreaKeys)
    {
        return _cadContext.SessionService.RunInSessionAsync(token => SetMonitorAreasUnsafeAsync(monitorAreaKeys, token));
    }

    /// <summary>
    /// Returns without starting a transaction when the requested keys have the same contents as the
    /// saved ones.
    /// </summary>
    private async Task SetMonitorAreasUnsafeAsync(ICollection<string> monitorAreaKeys, CancellationToken cancellationToken)
    {
        if (_savedMonitorAreas.AreContentsEqual(monitorAreaKeys)) 
            return;
        await SendMonitorAreasUnsafeAsync(monitorAreaKeys, cancellationToken);
    }


    private void UpdateSavedMonitorAreasFromSession(CadSession session, ICadUpdateContext updateContext)
    {
        // Coverage areas are removed from the monitor areas. For example, monitor {A,B,C} with
        // coverage {C} gives [A,B]. A session with no monitor areas gives null.
        var monitorAreas = session.MonitorAreas?.Except(session.CoverageAreas).ToList();

        // During a book-on with chosen areas, the server's list is merged into the chosen set.
        // This stops it from overwriting the preferences before the chosen areas are sent.
        if (!_bookingOnState.CanAcceptSession)
        {
            _bookingOnState.AddServerDefinedMonitorAreas(monitorAreas, updateContext);
            return;
        }
        if (_savedMonitorAreas.AreContentsEqual(monitorAreas))
        {
            return;
        }
        // The field and the preference store are written only when the contents change.
        _savedMonitorAreas = monitorAreas;
        _userPreferencesService.UpdateCadMonitorAreas(monitorAreas);
    }

    private async Task SendMonitorAreasUnsafeAsync(ICollection<string> monitorAreaKeys, CancellationToken cancellationToken)
    {
        // Copying the keys into a HashSet drops duplicates. The current session's coverage areas
        // travel with them.
        var value = new PendingMonitorAreasValue(new HashSet<string>(monitorAreaKeys), Session?.CoverageAreas);

        try
        {
            _pendingMonitorAreasTransaction.NotifyTransactionStarting(value);

            await _cadContext.CadClient.SetMonitorAreasAsync(value.TransactionType, cancellationToken);

            _pendingMonitorAreasTransaction.NotifyTransactionSendComplete();
        }
        catch (Exception e)
        {
            // The error message goes to the pending transaction rather than being rethrown, so the
            // caller's task still completes normally.
            _pendingMonitorAreasTransaction.NotifyEndTransactionError(e.Message);
        }
    }

    /// <summary>
    /// Sends only when the user chose monitor areas for this book-on. Otherwise the server's areas
    /// stand.
    /// </summary>
    private async Task TrySendBookingOnMonitorAreasUnsafeAsync(CancellationToken cancellationToken)
    {
        HashSet<string> monitorAreas;
        using (_lock.EnterScope())
        {
            monitorAreas = new HashSet<string>(_bookingOnState.MonitorAreas);
        }
        if (monitorAreas.Count > 0)
        {
            await SendMonitorAreasUnsafeAsync(monitorAreas, cancellationToken);
        }
    }

    /// <summary>
    /// The book-on state is started before anything else, so server updates arriving during the
    /// request merge into the chosen areas. On failure, SetLastResult reverts CadState to the
    /// server state. On success, the parameters are saved and the chosen areas are sent.
    /// </summary>
    private async Task BookOnAsyncUnsafe(CadBookOnUserParams bookOnUserParams, bool removePreviousSession, CancellationToken cancellationToken)
    {
        _bookingOnState.StartBookingOn(bookOnUserParams);
        CadState = CadState.BookingOn;

        _currentBookOnParams = new CadBookOnParams { UserParams = bookOnUserParams, RemovePreviousSession = removePreviousSession };

        var result = await RunBookOnTransactionAsync(_currentBookOnParams, cancellationToken);

        SetLastResult(result);
        if (result.Success)
        {
            _userPreferencesService.UpdateCadBookOnParameters(_currentBookOnParams.UserParams);
            await TrySendBookingOnMonitorAreasUnsafeAsync(cancellationToken);
        }
        else
        {
            _logger.LogWarning("Received error CAD result {code}, {error}", result.ErrorCode, result.Message);
            BookOnFailed?.Invoke(this, EventArgs.Empty);
        }

        // Runs on both branches and only after the monitor-area send, so server areas that arrive
        // before that send are still merged rather than saved.
        using (_lock.EnterScope())
        {
            _bookingOnState.FinishBookingOn();
        }
    }

    /// <summary>
    /// Finishing the send is not the result. The method then waits on Result.Task, which a later
    /// server update completes (for example when the server reports Activated). Request exceptions
    /// go to the transaction instead of propagating.
    /// </summary>
    private async Task<CadResult> RunBookOnTransactionAsync(CadBookOnParams bookOnParams, CancellationToken cancellationToken)
    {
        try
        {
            _cadBookOnPendingTransaction.NotifyTransactionStarting(bookOnParams);

            var value = await _cadContext.CadClient.BookOnAsync(bookOnParams.UserParams, bookOnParams.RemovePreviousSession, cancellationToken);

            _cadBookOnPendingTransaction.NotifyTransactionSendComplete(value);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error in book on transaction");
            _cadBookOnPendingTransaction.NotifyEndTransactionError(e);
        }

        return await _cadBookOnPendingTransaction.Result.Task;
    }

    public Task<CadResult> BookOffAsync(string sessionId, bool keepUnitActive)
    {
        return _cadContext.SessionService.RunInSessionAsync(token => BookOffAsyncUnsafe(sessionId, keepUnitActive, token));
    }

    /// <summary>
    /// The pending state is shown at once. If the result fails, SetLastResult puts back the state
    /// the server last reported, unless the login session is ending.
    /// </summary>
    private async Task<CadResult> BookOffAsyncUnsafe(string sessionId, bool keepUnitActive, CancellationToken cancellationToken)
    {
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

            var value = await _cadContext.CadClient.BookOffAsync(sessionId, keepUnitActive, cancellationToken);

            _cadBookOffPendingTransaction.NotifyTransactionSendComplete(value);
        }
        catch (TaskCanceledException)
        {
            _cadBookOffPendingTransaction.NotifyTransactionUpdateComplete();
        }
        catch (Exception e)
        {
            _cadBookOffPendingTransaction.NotifyEndTransactionError(e);
        }

        return await _cadBookOffPendingTransaction.Result.Task;
    }

    public async Task<ICadSession?> GetSessionAsync(CancellationToken cancellationToken)
    {
        return await _awaitableSession.GetValueAsync(cancellationToken);
    }

    /// <summary>
    /// This overload wraps the work in Update, so the lock is held and events fire after it is
    /// released.
    /// </summary>
    public void UpdateFromCurrentSession(SessionStatusAndContents? currentSessionDto)
    {
        Update(context => UpdateFromCurrentSession(currentSessionDto, context));
    }

    public void UpdateFromCurrentSession(SessionStatusAndContents? currentSessionDto, ICadUpdateContext updateContext)
    {
        var sessionDto = currentSessionDto?.Session;
        var existingSession = _awaitableSession.Value;

        using var _ = _logger.NewScope(s => s.AddProperty("oldSessionId", existingSession?.Id)
                .AddProperty("newSessionId", sessionDto?.SessionId));

        // A null DTO or null status becomes DeactivatedUnchangedLocation, which maps to
        // CadState.BookedOff.
        _serverState = currentSessionDto?.SessionStatus ?? SessionStatusAndContentsSessionStatus.DeactivatedUnchangedLocation;

        UpdateState(_serverState, updateContext);

        CadSession? newSession;
        if (sessionDto == null)
        {
            _logger.LogInformation("No session DTO, removing CAD session");
            newSession = null;

        }
        else if (existingSession == null)
        {
            _logger.LogInformation("No existing session to update, creating new CAD session");
            newSession = ToSession(sessionDto, updateContext);
        }
        else if (existingSession.TryUpdateFromDto(sessionDto, updateContext))
        {
            _logger.LogInformation("Updated existing CAD session");
            newSession = existingSession;
        }
        else
        {
            _logger.LogInformation("Existing session does not match DTO session ID, creating new CAD session");
            newSession = ToSession(sessionDto, updateContext);
        }

        // Cleanup happens only when a session disappears. The book-off transaction is completed
        // rather than reset, so a waiting BookOffAsync returns.
        if (newSession == null && existingSession != null)
        {
            _awaitableSession.Reset();
            _pendingMonitorAreasTransaction.Reset(updateContext);
            _cadBookOnPendingTransaction.Reset(updateContext);
            _cadBookOffPendingTransaction.NotifyTransactionUpdateComplete(updateContext);
        }
        else if (newSession != null)
        {
            _awaitableSession.Set(newSession);
            _pendingMonitorAreasTransaction.NotifyTransactionUpdateComplete(updateContext);
            UpdateSavedMonitorAreasFromSession(newSession, updateContext);
            // Book-on is confirmed only when the status is Activated. Activating leaves a waiting
            // BookOnAsync pending.
            if (_serverState == SessionStatusAndContentsSessionStatus.Activated)
            {
                _cadBookOnPendingTransaction.NotifyTransactionUpdateComplete(updateContext);
            }
        }

        // Raised on every server update, even when the session is unchanged or stays null.
        FireSessionChanged(updateContext);
    }

    /// <summary>
    /// Clears the ending flag so that failures after a new login revert state again.
    /// RemovePreviousSession keeps its default value.
    /// </summary>
    public void LoadSavedPreferences()
    {
        _loginSessionEnding = false;

        var bookOnParams = _userPreferencesService.GetCadBookOnUserParams();
        _currentBookOnParams = new Pelravel.Responder.App.Services.Cad.Models.CadBookOnParams
        {
            UserParams = bookOnParams,
        };
        _savedMonitorAreas = _userPreferencesService.GetMonitorAreas();
    }

    public void SessionEnding()
    {
        Update(SessionEnding);
    }

    /// <summary>
    /// The flag is set first so the errors pushed into both transactions do not revert CadState.
    /// Cancelling the awaitable session releases GetSessionAsync waiters.
    /// </summary>
    private void SessionEnding(ICadUpdateContext context)
    {
        _loginSessionEnding = true;
        _cadBookOffPendingTransaction.NotifyEndTransactionError(context);
        _cadBookOnPendingTransaction.NotifyEndTransactionError(context);
        _awaitableSession.Cancel();
        _bookingOnState.FinishBookingOn();
    }

    public void Unload()
    {
        Update(Unload);
    }

    /// <summary>
    /// Clears the session, state, server status, last result and pending monitor areas. Saved
    /// monitor areas and _currentBookOnParams are kept.
    /// </summary>
    private void Unload(ICadUpdateContext updateContext)
    {
        _awaitableSession.Reset();
        UpdateState(CadState.BookedOff, updateContext);
        _serverState = SessionStatusAndContentsSessionStatus.DeactivatedUnchangedLocation;
        _lastResult = null;
        _pendingMonitorAreasTransaction.Reset(updateContext);
    }

    private void SetLastResult(CadResult result)
    {
        Update(context => SetLastResult(result, context));
    }

    /// <summary>
    /// we can't do anything with the result as we've already tried to revert to the previous state,
    /// book on/off retry would then have to ask the user what they want to do every time.
    /// </summary>
    private void SetLastResult(CadResult result, ICadUpdateContext updateContext)
    {
        _lastResult = result;

        // For example, the server reports Activated and a book-off moves CadState to
        // BookedOffPendingConfirmation. If the result fails, CadState goes back to BookedOn.
        if (!result.Success && !_loginSessionEnding)
            RevertStateToServerState(updateContext);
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

    /// <summary>
    /// Logs and raises CadStateChanged only on a real change, so setting the same state twice
    /// raises no event.
    /// </summary>
    private void UpdateState(CadState cadState, ICadUpdateContext updateContext)
    {
        if (_cadState != cadState)
        {
            _logger.LogInformation("Updating CadState from {OldCadState} to {NewCadState}", _cadState, cadState);
            _cadState = cadState;
            FireCadStateChanged(cadState, updateContext);
        }
    }

    /// <summary>
    /// DeactivatedUnchangedLocation maps to BookedOff, so the unit can book on; any status not
    /// listed maps to Unloaded.
    /// </summary>
    private CadState ToCadState(SessionStatusAndContentsSessionStatus sessionStatus)
    {
        return sessionStatus switch
        {
            SessionStatusAndContentsSessionStatus.Activated => CadState.BookedOn,
            SessionStatusAndContentsSessionStatus.Activating => CadState.BookingOn,
            SessionStatusAndContentsSessionStatus.Deactivated => CadState.BookingOff,
            SessionStatusAndContentsSessionStatus.DeactivatedUnchangedLocation => CadState.BookedOff,
            _ => CadState.Unloaded,
        };
    }

    private CadSession ToSession(Pelravel.Responder.Core.GatewayClients.Generated.Cad.Session sessionDto, ICadUpdateContext updateContext)
    {
        // The return value of TryUpdateFromDto is ignored here, because the session was just
        // created with the DTO's own ID.
        var session = new CadSession(this, _cadContext, sessionDto.SessionId);
        session.TryUpdateFromDto(sessionDto, updateContext);

        return session;
    }

    private void FireCadStateChanged(CadState state, ICadUpdateContext updateContext)
    {
        updateContext.FireEventPostUpdate(CadStateChanged, this, state);
    }

    private void FireSessionChanged(ICadUpdateContext updateContext)
    {
        updateContext.FireEventPostUpdate(SessionChanged, this);
    }

    /// <summary>
    /// Events queued through FireEventPostUpdate are held until the lock is released, so handlers
    /// run outside the lock.
    /// </summary>
    protected void Update(Action<ICadUpdateContext> update)
    {
        var updateContext = new CadUpdateContext();

        using (_lock.EnterScope())
        {
            update(updateContext);
        }

        updateContext.RunPostUpdateActions();
    }

    /// <summary>
    /// The result is captured through the closure and returned after the post-update actions have
    /// run.
    /// </summary>
    protected T Update<T>(Func<ICadUpdateContext, T> update)
    {
        var result = default(T);

        Update(context => { result = update(context); });

        return result;
    }
}
