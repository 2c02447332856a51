/*
 * Tracks the client's CAD login session and its state, merging local book-on, book-off and
 * monitor-area requests with session snapshots sent by the server. Public operations run their
 * work through the session service, mark a pending transaction as started and sent, and then await
 * that transaction's Result task, which later server updates or SessionEnding can settle. Every
 * mutation goes through Update, which runs it under the shared lock with a fresh update context
 * and fires the queued CadStateChanged and SessionChanged events only after that lock is released.
 * A failed request reverts the client state to the last status reported by the server, unless the
 * login session is ending.
 */
using System;
using System.Threading;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Cad.Services.Internal.Repositories;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.MonitorAreas;
using Pelravel.Responder.Cad.Services.Internal.Models.MonitorAreas;
using Pelravel.Responder.Cad.Services.Internal.Models.Session;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;

namespace Pelravel.Responder.Cad.Services.Internal.Models;

/// <summary>
/// Current CAD login session.
/// </summary>
public partial class CadCurrentSession : ICadCurrentSessionInternal
{
  /// <summary>
  /// Guards the state, session and last result, and is exposed through Lock so that collaborators
  /// can synchronise on the same object.
  /// </summary>
  private readonly object _lock = new();
  private readonly ICadContextInternal _cadContext;
  private readonly ICadBookOnParamsRepository _bookOnParamsRepository;
  /// <summary>
  /// Holds the current CadSession: UpdateFromCurrentSession sets or resets it, SessionEnding
  /// cancels it, and GetSessionAsync awaits it.
  /// </summary>
  private readonly IAwaitableItem<CadSession> _awaitableSession = new AwaitableItem<CadSession>();
  private readonly ILogger<CadCurrentSession> _logger;

  private readonly PendingMonitorAreasTransaction _pendingMonitorAreasTransaction;

  /// <summary>
  /// Last status reported by the server; a failed local request rolls _cadState back to the mapped
  /// value of this field.
  /// </summary>
  private SessionStatusAndContentsSessionStatus _serverState = SessionStatusAndContentsSessionStatus.Unknown;
  private CadState _cadState = CadState.Unloaded;
  private CadResult? _lastResult;
  private CadBookOnParams? _currentBookOnParams;

  /// <summary>
  /// Set by SessionEnding and cleared by Load; while it is true, a failed result no longer reverts
  /// the state to the server state.
  /// </summary>
  private bool _loginSessionEnding;

  /// <summary>
  /// Constructor.
  /// </summary>
  public CadCurrentSession(ICadContextInternal context, ICadBookOnParamsRepository bookOnParamsRepository,
    ILogger<CadCurrentSession> logger)
  {
    _cadContext = context;
    _bookOnParamsRepository = bookOnParamsRepository;
    _logger = logger;

    // Each of these transactions gets the responses service and this object; the book-on and
    // book-off methods await their Result tasks.
    _cadBookOnPendingTransaction = new(_cadContext.ResponsesService, this);
    _cadBookOffPendingTransaction = new(_cadContext.ResponsesService, this);

    _pendingMonitorAreasTransaction = new PendingMonitorAreasTransaction(this);
  }

  /// <inheritdoc />
  public event EventHandler<CadState>? CadStateChanged;

  /// <inheritdoc />
  public object Lock => _lock;

  /// <inheritdoc />
  public CadState CadState
  {
    get
    {
      lock (_lock)
      {
        return _cadState;
      }
    }
    // The setter goes through Update, so the change happens under the lock and CadStateChanged
    // fires after the lock is released, and only if the value differs.
    private set => UpdateState(value);
  }

  /// <inheritdoc />
  public event EventHandler? SessionChanged;

  /// <inheritdoc />
  public ICadSession? Session
  {
    // Read under the lock so that a concurrent Update is not observed halfway through.
    get { lock (_lock) return _awaitableSession.Value; }
  }

  /// <inheritdoc />
  public CadBookOnParams? BookOnParams => _currentBookOnParams;

  /// <inheritdoc />
  public IPendingMonitorAreasTransaction PendingMonitorAreasTransaction => _pendingMonitorAreasTransaction;

  /// <inheritdoc />
  public CadResult GetLastResult()
  {
    //If last result is null, assume CAD has not started trying to do anything, and is therefore in a success state
    return _lastResult ?? CadResult.Successful();
  }

  /// <inheritdoc />
  public bool IsInMonitorAreas(string areaKey)
  {
    if (string.IsNullOrEmpty(areaKey))
      return false;

    // With no session, the null-conditional yields null, and the == true comparison turns that
    // into false.
    return Session?.MonitorAreas.Contains(areaKey) == true;
  }

  /// <inheritdoc />
  public async Task<CadBookedOnUnitStatus?> GetBookedOnUnitStatusAsync()
  {
    // Runs the token overload inside the session service, passing true, as every session call in
    // this class does.
    return await _cadContext.SessionService.RunInSessionAsync(GetBookedOnUnitStatusAsync, true);
  }

  /// <inheritdoc />
  public async Task<CadBookedOnUnitStatus?> GetBookedOnUnitStatusAsync(CancellationToken cancellationToken)
  {
    try
    {
      var unit = await _cadContext.CadClient.GetMyUnitAsync(cancellationToken);
      var bookedOnUnitStatus = unit.ToBookedOnUnitStatus();
      // RoleId comes from the current book-on params, which BookOnAsyncUnsafe or Load set; it
      // stays null if no user params are held.
      bookedOnUnitStatus.RoleId = _currentBookOnParams?.UserParams?.RoleId;

      return bookedOnUnitStatus;
    }
    catch (Exception ex)
    {
      // Any failure, including cancellation, is logged and turned into a null result instead of
      // being thrown.
      _logger.LogError(ex, "Error getting my cad unit");
      return null;
    }
  }

  /// <inheritdoc />
  public async Task RetryBookOnAsync()
  {
    // Repeats the last book-on with the same user params and the same RemovePreviousSession flag.
    await BookOnAsync(BookOnParams.UserParams, BookOnParams.RemovePreviousSession);
  }

  /// <inheritdoc />
  public async Task RetryBookOnAndRemovePreviousSessionAsync()
  {
    // Same as the retry above, but always asks for the previous session to be removed.
    await BookOnAsync(BookOnParams.UserParams!, true);
  }

  /// <inheritdoc />
  public async Task BookOnAsync(CadBookOnUserParams bookOnUserParams, bool removePreviousSession)
  {
    await _cadContext.SessionService.RunInSessionAsync(token => BookOnAsyncUnsafe(bookOnUserParams, removePreviousSession, token), true);
  }

  /// <inheritdoc />
  public async Task SetMonitorAreasAsync(ICollection<string> monitorAreaKeys)
  {
    await _cadContext.SessionService.RunInSessionAsync(token => SetMonitorAreasUnsafeAsync(monitorAreaKeys, token), true);
  }

  /// <summary>
  /// SetMonitorAreasAsync runs this inside the session service; the keys are copied into a HashSet,
  /// so duplicates collapse, and are paired with the current session's coverage areas, or null when
  /// there is no session.
  /// </summary>
  public async Task SetMonitorAreasUnsafeAsync(ICollection<string> monitorAreaKeys, CancellationToken cancellationToken)
  {
    var setMonitorAreasValue = new PendingMonitorAreasValue(
      new HashSet<string>(monitorAreaKeys),
      Session?.CoverageAreas);

    try
    {
      // The transaction is only marked as started and sent here; its update completion comes
      // later, when UpdateFromCurrentSession receives a snapshot with a session.
      _pendingMonitorAreasTransaction.NotifyTransactionStarting(setMonitorAreasValue);
      await _cadContext.CadClient.SetMonitorAreasAsync(setMonitorAreasValue.TransactionType, cancellationToken);
      _pendingMonitorAreasTransaction.NotifyTransactionSendComplete();
    }
    catch (Exception ex)
    {
      // Failures reach the transaction as a message only; nothing is thrown to the caller.
      _pendingMonitorAreasTransaction.NotifyEndTransactionError(ex.Message);
    }
  }

  private async Task BookOnAsyncUnsafe(CadBookOnUserParams bookOnUserParams, bool removePreviousSession, CancellationToken cancellationToken)
  {
    // Moves the client to BookingOn before the request is sent; a failed result later reverts it
    // through SetLastResult.
    CadState = CadState.BookingOn;

    // Stored before the request, so retries and GetBookedOnUnitStatusAsync see these params even
    // when the book-on fails.
    _currentBookOnParams = new CadBookOnParams
    {
      UserParams = bookOnUserParams,
      RemovePreviousSession = removePreviousSession,
    };

    var result = await RunBookOnTransactionAsync(_currentBookOnParams, cancellationToken);
    SetLastResult(result);
    if (result.Success)
    {
      // Params are persisted only after a successful book-on; save errors are logged and
      // swallowed.
      await SaveBookOnParamsAsync(_currentBookOnParams.UserParams);
    }
  }

  private async Task<CadResult> RunBookOnTransactionAsync(CadBookOnParams bookOnParams, CancellationToken cancellationToken)
  {
    try
    {
      _cadBookOnPendingTransaction.NotifyTransactionStarting(bookOnParams);
      var responsesUri = await _cadContext.CadClient.BookOnAsync(bookOnParams.UserParams!, bookOnParams.RemovePreviousSession, cancellationToken);
      _cadBookOnPendingTransaction.NotifyTransactionSendComplete(responsesUri);
    }
    catch (Exception ex)
    {
      _cadBookOnPendingTransaction.NotifyEndTransactionError(ex);
    }

    // Awaits the transaction's result rather than the send itself; this transaction is also
    // notified by the error path above, by UpdateFromCurrentSession and by SessionEnding.
    return await _cadBookOnPendingTransaction.Result.Task;
  }

  private async Task SaveBookOnParamsAsync(CadBookOnUserParams bookOnParams)
  {
    try
    {
      await _bookOnParamsRepository.PutAsync(bookOnParams);
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "Error saving book on params");
    }
  }

  /// <inheritdoc />
  public async Task<CadResult> BookOffAsync(string? sessionId, bool keepUnitActive)
  {
    return await _cadContext.SessionService.RunInSessionAsync(token => BookOffAsyncUnsafe(sessionId, keepUnitActive, token), true);
  }

  private async Task<CadResult> BookOffAsyncUnsafe(string? sessionId, bool keepUnitActive, CancellationToken cancellationToken)
  {
    // Unlike book-on, nothing is persisted; the result is both recorded and returned to the
    // caller.
    CadState = CadState.BookingOff;

    var result = await RunBookOffTransactionAsync(sessionId, keepUnitActive, cancellationToken);
    SetLastResult(result);

    return result;
  }

  private async Task<CadResult> RunBookOffTransactionAsync(string? sessionId, bool keepUnitActive, CancellationToken cancellationToken)
  {
    try
    {
      _cadBookOffPendingTransaction.NotifyTransactionStarting(true);
      var responsesUri = await _cadContext.CadClient.BookOffAsync(sessionId, keepUnitActive, cancellationToken);
      _cadBookOffPendingTransaction.NotifyTransactionSendComplete(responsesUri);
    }
    catch (TaskCanceledException)
    {
      // A cancelled send is reported as an update completion, not as an error.
      _cadBookOffPendingTransaction.NotifyTransactionUpdateComplete();
    }
    catch (Exception ex)
    {
      _cadBookOffPendingTransaction.NotifyEndTransactionError(ex);
    }

    return await _cadBookOffPendingTransaction.Result.Task;
  }

  /// <inheritdoc />
  public async Task<ICadSession> GetSessionAsync(CancellationToken cancellationToken)
  {
    return await _awaitableSession.GetValueAsync(cancellationToken);
  }

  /// <summary>
  /// Updates object from DTO.
  /// </summary>
  public void UpdateFromCurrentSession(SessionStatusAndContents currentSessionDto)
  {
    // Wraps the overload below in Update, so the mutation runs under the lock and the events fire
    // afterwards.
    Update(context => UpdateFromCurrentSession(currentSessionDto, context));
  }

  /// <summary>
  /// Updates object from DTO.
  /// </summary>
  public void UpdateFromCurrentSession(SessionStatusAndContents? currentSessionDto, ICadUpdateContext updateContext)
  {
    // A null DTO or a DTO without a Session means there is no session.
    var sessionDto = currentSessionDto?.Session;

    var existingSession = _awaitableSession.Value;
    CadSession? currentSession;
    using (_logger.NewScope(s => s
      .AddProperty("oldSessionId", existingSession?.Id)
      .AddProperty("newSessionId", sessionDto?.SessionId), true))
    {
      // Stored first because RevertStateToServerState relies on it; a null DTO gives Unknown,
      // which ToCadState maps to BookedOff.
      _serverState = currentSessionDto?.SessionStatus ?? SessionStatusAndContentsSessionStatus.Unknown;
      UpdateState(_serverState, updateContext);

      // With no DTO session the session is cleared, and with no existing session a new one is
      // built; otherwise the existing one is updated in place when TryUpdateFromDto accepts the
      // DTO, or replaced when it does not.
      if (sessionDto == null)
      {
        _logger.LogInformation("No session DTO, removing CAD session");
        currentSession = null;
      }
      else if (existingSession == null)
      {
        _logger.LogInformation("No existing session to update, creating new CAD session");
        currentSession = ToSession(sessionDto, updateContext);
      }
      else if (existingSession.TryUpdateFromDto(sessionDto, updateContext))
      {
        _logger.LogInformation("Updated existing CAD session");
        currentSession = existingSession;
      }
      else
      {
        _logger.LogInformation("Existing session does not match DTO session ID, creating new CAD session");
        currentSession = ToSession(sessionDto, updateContext);
      }

      if (currentSession == null)
      {
        // Losing the session completes a pending book-off, while the monitor-area and book-on
        // transactions are reset.
        _awaitableSession.Reset();
        _pendingMonitorAreasTransaction.Reset(updateContext);
        _cadBookOnPendingTransaction.Reset(updateContext);
        _cadBookOffPendingTransaction.NotifyTransactionUpdateComplete(updateContext);
      }
      else
      {
        _awaitableSession.Set(currentSession);
        _pendingMonitorAreasTransaction.NotifyTransactionUpdateComplete(updateContext);
        // A pending book-on completes only once the server reports BookedOn; a BookingOn snapshot,
        // for example, leaves it waiting.
        if (_serverState == SessionStatusAndContentsSessionStatus.BookedOn)
          _cadBookOnPendingTransaction.NotifyTransactionUpdateComplete(updateContext);
      }
    }

    // SessionChanged is queued on every call, whichever branch ran.
    FireSessionChanged(updateContext);
  }

  /// <summary>
  /// Loads the last saved book-on params
  /// </summary>
  public async Task Load()
  {
    // Clears the ending flag so that failed results revert the state again in the new login
    // session.
    _loginSessionEnding = false;
    var lastBookOnParams = await _bookOnParamsRepository.TryGetAsync();
    // RemovePreviousSession keeps its default here; only the saved user params are restored.
    _currentBookOnParams = new CadBookOnParams
    {
      UserParams = lastBookOnParams
    };
  }

  /// <summary>
  /// Cancels waiting futures and routes futures to return an error on next use.
  /// </summary>
  public void SessionEnding()
  {
    Update(SessionEnding);
  }

  private void SessionEnding(ICadUpdateContext context)
  {
    // Set before the transactions are ended, so any failed result recorded afterwards leaves the
    // state unchanged.
    _loginSessionEnding = true;
    _cadBookOffPendingTransaction.NotifyEndTransactionError(context);
    _cadBookOnPendingTransaction.NotifyEndTransactionError(context);
    _awaitableSession.Cancel();
  }

  /// <summary>
  /// Resets the object.
  /// </summary>
  public void Unload()
  {
    Update(Unload);
  }

  private void Unload(ICadUpdateContext updateContext)
  {
    // Restores the session, both states, the last result and the monitor-area transaction to their
    // starting values; the book-on params and the ending flag are left for Load.
    _awaitableSession.Reset();
    UpdateState(CadState.Unloaded, updateContext);
    _serverState = SessionStatusAndContentsSessionStatus.Unknown;
    _lastResult = null;
    _pendingMonitorAreasTransaction.Reset(updateContext);
  }

  private void SetLastResult(CadResult result)
  {
    Update(context => SetLastResult(result, context));
  }

  private void SetLastResult(CadResult result, ICadUpdateContext updateContext)
  {
    _lastResult = result;
    // Example: a rejected book-on while the server state is BookedOff moves _cadState from
    // BookingOn back to BookedOff; a success keeps the state the caller set.
    if (!result.Success && !_loginSessionEnding)
      RevertStateToServerState(updateContext);
  }

  private void RevertStateToServerState(ICadUpdateContext updateContext)
  {
    UpdateState(_serverState, updateContext);
  }

  /// <summary>
  /// Sets the CAD connection status.
  /// </summary>
  private void UpdateState(CadState state)
  {
    Update(context => UpdateState(state, context));
  }

  private void UpdateState(SessionStatusAndContentsSessionStatus serverState, ICadUpdateContext updateContext)
  {
    var clientState = ToCadState(serverState);
    UpdateState(clientState, updateContext);
  }

  private void UpdateState(CadState cadState, ICadUpdateContext updateContext)
  {
    // Nothing is logged or fired when the state is unchanged, so repeated snapshots with the same
    // status stay silent.
    if (_cadState != cadState)
    {
      _logger.LogInformation("Updating CadState from {OldCadState} to {NewCadState}", _cadState, cadState);
      _cadState = cadState;
      FireCadStateChanged(cadState, updateContext);
    }
  }

  /// <summary>
  /// Converts session status into CAD state.
  /// </summary>
  private CadState ToCadState(SessionStatusAndContentsSessionStatus sessionStatus)
  {
    // Any status not listed, including Unknown, maps to BookedOff.
    return sessionStatus switch
    {
      SessionStatusAndContentsSessionStatus.BookedOn => CadState.BookedOn,
      SessionStatusAndContentsSessionStatus.BookingOn => CadState.BookingOn,
      SessionStatusAndContentsSessionStatus.BookingOff => CadState.BookingOff,
      _ => CadState.BookedOff,
    };
  }

  private CadSession ToSession(Session sessionDto, ICadUpdateContext updateContext)
  {
    var session = new CadSession(this, _cadContext, sessionDto.SessionId);
    // The return value is ignored because the new session was built with this DTO's own ID.
    session.TryUpdateFromDto(sessionDto, updateContext);
    return session;
  }

  private void FireCadStateChanged(CadState state, ICadUpdateContext updateContext)
  {
    // Queued on the context; Update runs it after releasing the lock, so handlers can call back
    // into this object.
    updateContext.FireEventPostUpdate(CadStateChanged, this, state);
  }

  private void FireSessionChanged(ICadUpdateContext updateContext)
  {
    updateContext.FireEventPostUpdate(SessionChanged, this);
  }

  /// <summary>
  /// Performs a thread safe update on the object and fires events after releasing the lock.
  /// </summary>
  protected void Update(Action<ICadUpdateContext> update)
  {
    // A fresh context per call collects the events raised during the locked mutation;
    // RunPostUpdateActions fires them after this call's lock is released.
    var context = new CadUpdateContext();
    lock (_lock)
      update(context);
    context.RunPostUpdateActions();
  }

  /// <summary>
  /// Performs a thread safe update on the object and fires events after releasing the lock.
  /// </summary>
  protected T Update<T>(Func<ICadUpdateContext, T> update)
  {
    // Captures the delegate's value through a closure, because the Action overload returns
    // nothing.
    var result = default(T);
    Update(context => result = update(context));
    return result!;
  }
}
