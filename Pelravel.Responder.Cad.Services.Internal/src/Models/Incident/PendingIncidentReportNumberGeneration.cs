/*
 * Asks the CAD gateway to generate a report number for one incident and tracks the request as a
 * pending transaction whose value is a bool. GenerateReportNumberAsync runs the request inside the
 * session service, and the send step passes the returned correlation id to the base class. The
 * transaction then stays pending until an update shows that the incident carries a report number.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Internal.Models.Transactions;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Transaction;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public partial class PendingIncidentReportNumberGeneration : BasePendingResponseTransaction<ICadIncidentInternal, bool>, IPendingIncidentReportNumberGeneration
{
    public PendingIncidentReportNumberGeneration(ICadContextInternal context, ICadIncidentInternal incident)
            : base(context.ResponsesService, incident)
    {
        _incident = incident;
        _context = context;
    }

    public Task GenerateReportNumberAsync()
    {
        return _context.SessionService.RunInSessionAsync(
            token => GenerateReportNumberUnsafe(_incident.IncidentDispatchKey, token), true);
    }

    private async Task GenerateReportNumberUnsafe(ICadIncidentKey incidentKey, CancellationToken cancellationToken)
    {
        try
        {
            NotifyTransactionStarting(true);

            // Send report number generation request.
            NotifyTransactionSendComplete(await _context.CadClient.GenerateReportNumber(incidentKey, cancellationToken));
        }
        catch (Exception ex)
        {
            // Any failure, including one thrown by the gateway call, ends the transaction with the
            // exception's message instead of being rethrown to the session task.
            NotifyEndTransactionError(ex.Message);
        }
    }

    protected override void SetTransactionUpdateCompleteUnsafe(ICadUpdateContext updateContext)
    {
        // Only complete the transaction once the incident has a report number.
        if (_incident.HasReportNumber())
        {
            // An update that arrives before the report number exists is ignored, so the
            // transaction stays pending and its response registration stays in place.
            base.SetTransactionUpdateCompleteUnsafe(updateContext);
        }
    }
}
