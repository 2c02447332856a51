/*
 * Runs one optimistic edit of an incident. ExecuteAsync runs UpdateFromDtoAsync inside a session,
 * which marks the transaction started, sends the edit through the CAD client and reports either
 * the returned revision or an error. The Unsafe overrides are hooks the base class calls with an
 * ICadUpdateContext: on start they snapshot state, show the edit locally and subscribe to the
 * incident, and on error they revert and raise a notification whose retry calls ExecuteAsync again
 * with the same value. _canRevert ties these together, so a revert happens at most once and only
 * between start and completion.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.SimpleClient;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Identity.Session;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions;
public abstract partial class BaseIncidentEditTransaction<TDto> : BasePendingResponseTransaction<ICadIncidentInternal, TDto>, IIncidentEditTransaction<TDto> {
    protected BaseIncidentEditTransaction(ICadContextInternal context, ICadIncidentInternal incident) 
        : base(context.ResponsesService, incident) {
        _context = context;
        _incident = incident;
        _logger = context.LoggerFactory.CreateLogger<BaseIncidentEditTransaction<TDto>>();
    }
    private readonly ICadContextInternal _context;
    private readonly ICadIncidentInternal _incident;
    private readonly ILogger _logger;
    private bool _canRevert;
    public abstract string TransactionKey { get; }
    public abstract IncidentTransactionType TransactionType { get; }
    protected abstract void PrepareRevert(TDto dto, ICadIncidentInternal incident, ICadUpdateContext updateContext);
    protected abstract void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext);
    protected abstract Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey, TDto dto, CancellationToken token);
    protected abstract void DisplayUpdate(TDto dto, ICadIncidentInternal incident, ICadUpdateContext updateContext);
    public ICadContextInternal Context => _context;
    public ILogger Logger => _logger;
    public ICadIncident Incident => _incident;
    public virtual string TransactionSummary => string.Empty;
    public Task ExecuteAsync(TDto dto) => _context.SessionService.RunInSessionAsync(token => UpdateFromDtoAsync(dto, token));
    /// <summary>
    /// This starts ExecuteAsync without awaiting it; failures inside UpdateFromDtoAsync are caught
    /// there and reported as transaction errors.
    /// </summary>
    public void Execute(TDto dto) => ExecuteAsync(dto);
    private async Task UpdateFromDtoAsync(TDto dto, CancellationToken token) {
        using var _ = _logger.BeginScope("Transaction type: {type}. Starting transaction", typeof(TDto).Name);
        try {
            // We must notify transaction starting in the session for the updated to be correctly connected to the session
            NotifyTransactionStarting(dto);
            _logger.LogInformation("Transaction type: {type}. Sending update to server", typeof(TDto).Name);
            // The string the server returns is passed on as the revision. A cancelled token
            // surfaces as an exception and goes through the general catch like any other failure.
            var revision = await SendUpdateToServerAsync(_context.CadClient, _incident.IncidentDispatchKey, dto, token);
            NotifyTransactionSendComplete(revision);
        } catch (ApiException<ApiError> e) {
            _logger.LogError(e, "Transaction type: {type}. Transaction failed.", typeof(TDto).Name);
            NotifyEndTransactionError(e.Result.Message);
        } catch (Exception e) {
            _logger.LogError(e, "Transaction type: {type}. Transaction failed.", typeof(TDto).Name);
            NotifyEndTransactionError(e.Message);
        }
    }
    protected override void SetTransactionStartingUnsafe(TDto dto, ICadUpdateContext updateContext) {
        _canRevert = true;
        _incident.Subscribe(this);
        _logger.LogInformation("Transaction type: {type}. Preparing revert.", typeof(TDto).Name);
        // PrepareRevert must run before DisplayUpdate so that the snapshot holds the incident as
        // it was; for example, an address edit captures the old address before it is overwritten.
        PrepareRevert(dto, _incident, updateContext);
        _logger.LogInformation("Transaction type: {type}. Displaying local update.", typeof(TDto).Name);
        DisplayUpdate(dto, _incident, updateContext);
        // This clears any error notification left from an earlier failed attempt, as when the user
        // chooses retry.
        NotifyErrorResolvedUnsafe(updateContext);
        base.SetTransactionStartingUnsafe(dto, updateContext);
    }
    protected override void SetTransactionUpdateCompleteUnsafe(ICadUpdateContext updateContext) {
        // Once the server has accepted the edit, a later error no longer reverts the local
        // display.
        _canRevert = false;
        if (CanCompleteTransactionUnsafe) {
            _incident.Unsubscribe(this);
            _logger.LogInformation("Transaction type: {type}. Transaction update complete.", typeof(TDto).Name);
            NotifyErrorResolvedUnsafe(updateContext);
        }
        base.SetTransactionUpdateCompleteUnsafe(updateContext);
    }
    protected override void SetEndTransactionErrorUnsafe(string error, ICadUpdateContext updateContext) {
        TryRevert(updateContext);
        NotifyErrorUnsafe(updateContext);
        base.SetEndTransactionErrorUnsafe(error, updateContext);
    }
    public Task CancelAsync() {
        Cancel();
        return Task.CompletedTask;
    }
    public void Cancel() {
        _incident.Unsubscribe(this);
        Reset();
    }
    protected override void ResetUnsafe(ICadUpdateContext updateContext) {
        base.ResetUnsafe(updateContext);
        NotifyErrorResolvedUnsafe(updateContext);
    }
    protected void NotifyErrorResolvedUnsafe(ICadUpdateContext updateContext) {
        updateContext.RunActionPostUpdate(() => {
            _context.IncidentNotificationService.NotifyErrorResolved(_incident, TransactionType);
        });
    }
    protected void NotifyErrorUnsafe(ICadUpdateContext updateContext) {
        // Value is read now, so the retry callback resends this exact value even if Value changes
        // afterwards.
        var value = Value;
        updateContext.RunActionPostUpdate(() => {
            _context.IncidentNotificationService.NotifyError(_incident, TransactionType, TransactionSummary, () => ExecuteAsync(value), CancelAsync);
        });
    }
    private void TryRevert(ICadUpdateContext updateContext) {
        // _canRevert is true only from start until send completes, so a second error, or an error
        // after completion, finds it false and leaves the incident alone.
        if (_canRevert) {
            _logger.LogWarning("Transaction type: {type}. Reverting failed transaction.", typeof(TDto).Name);
            Revert(_incident, updateContext);
            _canRevert = false;
        }
    }
}
