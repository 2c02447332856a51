/*
 * A unit transaction value for a self-initiated incident, carrying the create request and the
 * incident created from it, plus a settable dispatch-notification flag.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;

namespace Pelravel.Responder.Cad.Services.Models.Unit
{
    public interface ICadUnitSelfInitiateTransactionValue : ICadUnitTransactionValue
    {
        CreateIncidentRequestWithSearch CreateRequest { get; }
        ICadIncident CreatedIncident { get; }
        bool WillHandleDispatchingOfIncident(string key);
        bool RequireDispatchNotification { set; }

    }
}
