/*
 * Shared workflow for incident edits that are shown locally first and confirmed by the CAD gateway
 * later. ExecuteAsync runs the edit in the session service. The starting step captures revert
 * data, applies the change locally and subscribes to the incident; the subclass then sends the
 * request, and the base registers the returned correlation id. A later update stops any revert and
 * unsubscribes once completion is allowed, while an error undoes the local change at most once.
 * Subclasses supply PrepareRevert, DisplayUpdate, Revert and SendUpdateToServerAsync.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Transactions;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Internal.SimpleClient;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Transaction;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

public abstract partial class BaseIncidentEditTransaction<TDto> : BasePendingResponseTransaction<ICadIncidentInternal, TDto>,
    IIncidentEditTransaction<TDto>
{
    protected BaseIncidentEditTransaction(ICadContextInternal context, ICadIncidentInternal incident)
        : base(context.ResponsesService, incident)
    {
        _context = context;
        _incident = incident;
        _logger = _context.LoggerFactory.CreateLogger<BaseIncidentEditTransaction<TDto>>();
    }

    public ICadContextInternal Context => _context;

    public ILogger Logger => _logger;

    public ICadIncident Incident => _incident;

    public virtual string Summary => string.Empty;

    public Task ExecuteAsync(TDto dto)
    {
        return _context.SessionService.RunInSessionAsync(token => UpdateFromDtoAsync(dto, token), true);
    }

    public void Execute(TDto dto)
    {
        // Starts the same work without awaiting it. Callers that need to know when the send has
        // finished should use ExecuteAsync.
        ExecuteAsync(dto);
    }

    private async Task UpdateFromDtoAsync(TDto dto, CancellationToken token)
    {
        using var scoped = _logger.BeginScope("Transaction type: {type}. Starting transaction", typeof(TDto).Name);
        try
        {
            NotifyTransactionStarting(dto);

            _logger.LogInformation("Transaction type: {type}. Sending update to server", typeof(TDto).Name);
            NotifyTransactionSendComplete(await SendUpdateToServerAsync(_context.CadClient, _incident.IncidentDispatchKey, dto, token));
        }
        catch (ApiException<ApiError> apiEx)
        {
            // The message reported to the transaction comes from the gateway's error body, not
            // from the exception text. This catch must come before the general one, because C#
            // rejects a catch for a derived type placed after its base type.
            _logger.LogError(apiEx, "Transaction type: {type}. Transaction failed.", typeof(TDto).Name);
            NotifyEndTransactionError(apiEx.Result.Message);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Transaction type: {type}. Transaction failed.", typeof(TDto).Name);
            NotifyEndTransactionError(ex.Message);
        }
    }

    protected override void SetTransactionStartingUnsafe(TDto dto, ICadUpdateContext updateContext)
    {
        // Turns revert on for this run. It stays on until an update arrives or a revert has run.
        _canRevert = true;
        _incident.Subscribe(this);

        _logger.LogInformation("Transaction type: {type}. Preparing revert.", typeof(TDto).Name);
        // Revert data is captured before the local display changes, so a delete takes its snapshot
        // of the item before the item is removed.
        PrepareRevert(dto, _incident, updateContext);
        _logger.LogInformation("Transaction type: {type}. Displaying local update.", typeof(TDto).Name);
        DisplayUpdate(dto, _incident, updateContext);

        base.SetTransactionStartingUnsafe(dto, updateContext);
    }

    protected override void SetTransactionUpdateCompleteUnsafe(ICadUpdateContext updateContext)
    {
        // Cleared on any update, even one that cannot complete the transaction yet, so a later
        // error no longer undoes the local change.
        _canRevert = false;

        if (CanCompleteTransactionUnsafe)
        {
            _incident.Unsubscribe(this);
            _logger.LogInformation("Transaction type: {type}. Transaction update complete.", typeof(TDto).Name);
        }

        base.SetTransactionUpdateCompleteUnsafe(updateContext);
    }

    protected override void SetEndTransactionErrorUnsafe(string error, ICadUpdateContext updateContext)
    {
        // Runs before the base records the error, so the incident is restored first.
        TryRevert(updateContext);
        base.SetEndTransactionErrorUnsafe(error, updateContext);
    }

    public void Cancel()
    {
        // Cancel does not itself call TryRevert, so any change already shown locally is left in
        // place.
        _incident.Unsubscribe(this);
        Reset();
    }

    private void TryRevert(ICadUpdateContext updateContext)
    {
        if (_canRevert)
        {
            _logger.LogWarning("Transaction type: {type}. Reverting failed transaction.", typeof(TDto).Name);
            Revert(_incident, updateContext);
            _canRevert = false;
        }
    }
}
