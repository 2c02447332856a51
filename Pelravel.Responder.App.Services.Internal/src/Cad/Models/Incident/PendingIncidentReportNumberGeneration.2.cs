/*
 * Requests a new report number for an incident and tracks it as a pending response transaction.
 * The request runs through the session service. It marks the transaction as started, calls the CAD
 * client, and passes the returned string as the correlation id, so the server's reply can be
 * matched back to this transaction. Any exception ends the transaction with its message.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;
using Pelravel.Responder.App.Services.Internal.Cad.Services;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident
{
    public partial class PendingIncidentReportNumberGeneration : BasePendingResponseTransaction<ICadIncidentInternal, bool>,
        IPendingIncidentReportNumberGeneration
    {
        public PendingIncidentReportNumberGeneration(ICadContextInternal context, ICadIncidentInternal incident) : base(
            context.ResponsesService, incident)
        {
            _incident = incident;
            _context = context;
        }

        public Task GenerateReportNumberAsync()
        {
            return _context.SessionService.RunInSessionAsync(token => GenerateReportNumberUnsafe(_incident.IncidentDispatchKey, token), true);
        }

        private async Task GenerateReportNumberUnsafe(ICadIncidentKey incidentKey, CancellationToken cancellationToken)
        {
            try
            {
                // The transaction value is just true, because the request carries no data beyond
                // the incident key.
                NotifyTransactionStarting(true);

                var response = await _context.CadClient.GenerateReportNumber(incidentKey, cancellationToken);
                
                // The string the client returns becomes the correlation id under which this
                // transaction waits for the server's reply.
                NotifyTransactionSendComplete(response);
            }
            catch (Exception e)
            {
                NotifyEndTransactionError(e.Message);
            }
        }
    }
}
