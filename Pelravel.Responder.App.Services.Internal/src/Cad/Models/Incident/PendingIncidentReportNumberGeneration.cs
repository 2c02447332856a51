/*
 * Requests a report number for one incident and tracks the request as a pending transaction, with
 * bool as its value. The request runs inside the session service. The returned correlation ID
 * registers the transaction for the server's response, and any exception becomes the transaction's
 * end error. Every reset, completion or error queues an error-resolved notification for this
 * incident and transaction type.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;
using Pelravel.Responder.App.Services.Internal.Cad.Services;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class PendingIncidentReportNumberGeneration : BasePendingResponseTransaction<ICadIncidentInternal, bool>, IPendingIncidentReportNumberGeneration
{
    /// <summary>
    /// Supplies the responses, session, client and incident-notification services used below.
    /// </summary>
    readonly ICadContextInternal _context;
    readonly ICadIncidentInternal _incident;

    public PendingIncidentReportNumberGeneration(ICadContextInternal context, ICadIncidentInternal incident) : base(context.ResponsesService, incident)
    {
        _incident = incident;
        _context = context;
    }

    /// <summary>
    /// Wraps the work in RunInSessionAsync, which supplies the cancellation token passed on to the
    /// client call.
    /// </summary>
    public Task GenerateReportNumberAsync()
        => _context.SessionService.RunInSessionAsync(token => GenerateReportNumberUnsafe(_incident.IncidentDispatchKey, token), true);

    private async Task GenerateReportNumberUnsafe(Core.DataModel.Services.Cad.ICadIncidentKey incidentKey,
        CancellationToken cancellationToken)
    {
        try
        {
            // Starting with value true runs the base start, which first resets any earlier
            // registration and queues the error-resolved notification through ResetUnsafe.
            NotifyTransactionStarting(true);
            
            var correlationId = await _context.CadClient.GenerateReportNumber(incidentKey, cancellationToken);
            
            // Registers for the server's response under the correlation ID the client returned.
            NotifyTransactionSendComplete(correlationId);
        }
        catch (Exception ex)
        {
            // Every failure, including cancellation, is recorded from the exception's message and
            // is not rethrown.
            NotifyEndTransactionError(ex.Message);
        }
    }
    
    protected override void ResetUnsafe(ICadUpdateContext updateContext)
    {
        // The notification is queued rather than sent at once, and it runs after the current
        // update finishes.
        NotifyErrorResolvedUnsafe(updateContext);
        
        base.ResetUnsafe(updateContext);
    }

    protected override void SetTransactionUpdateCompleteUnsafe(ICadUpdateContext updateContext)
    {
        NotifyErrorResolvedUnsafe(updateContext);
        
        base.SetTransactionUpdateCompleteUnsafe(updateContext);
    }
    
    protected override void SetEndTransactionErrorUnsafe(string error, ICadUpdateContext updateContext)
    {
        NotifyErrorResolvedUnsafe(updateContext);
        
        base.SetEndTransactionErrorUnsafe(error, updateContext);
    }

    private void NotifyErrorResolvedUnsafe(ICadUpdateContext updateContext)
    {
        // Called for reset, completion and error alike, so a new error is recorded only after any
        // earlier one has been marked resolved.
        updateContext.RunActionPostUpdate(() =>
            _context.IncidentNotificationService.NotifyErrorResolved(_incident,
                IncidentTransactionType.GenerateReportNumber));
    }
}
