/*
 * Unit transaction value for creating an incident from a request. CreatedIncident may be null, the
 * value can say whether it handles dispatch for a key, and RequireDispatchNotification is
 * write-only.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;

namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnitSelfInitiateTransactionValue : ICadUnitTransactionValue
{
    CreateIncidentRequestWithSearch CreateRequest { get; }

    ICadIncident? CreatedIncident { get; }

    bool WillHandleDispatchingOfIncident(string key);

    bool RequireDispatchNotification { set; }
}
