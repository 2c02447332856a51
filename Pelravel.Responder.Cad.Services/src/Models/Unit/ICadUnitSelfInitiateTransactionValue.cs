/*
 * Carries a self-initiated incident through a unit transaction: the create request that started it
 * and the incident that request produced. The write-only RequireDispatchNotification flag records
 * whether this side must still send a dispatch notification. Because the flag can only be set
 * here, readers ask WillHandleDispatchingOfIncident with a key to learn whether the create and
 * assignment requests already dispatch the incident. The unit involved comes from the base
 * transaction value.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;

namespace Pelravel.Responder.Cad.Services.Models.Unit;

public interface ICadUnitSelfInitiateTransactionValue : ICadUnitTransactionValue
{
    /// <summary>
    /// The request that was initially made to create the Incident
    /// </summary>
    CreateIncidentRequestWithSearch CreateRequest { get; }
    
    /// <summary>
    /// The incident that was created as part of the self-initiated dispatch
    /// </summary>
    ICadIncident CreatedIncident { get; }

    /// <summary>
    /// Sets the boolean indicating if the <see cref="CreateRequest"/> will need to send
    /// a dispatch notification. This will be false if there is an Initiate dispatch
    /// which will automatically send a dispatch notification via existing BR rules
    /// </summary>
    bool RequireDispatchNotification { set; }
    
    /// <summary>
    /// Checks if the Create Request and Assignment request will handle the dispatching of the incident
    ///
    /// Used as a check to indicate if the Gateway will automatically create a dispatch notification
    /// as opposed to the APO needing to do so in its own request
    /// </summary>
    bool WillHandleDispatchingOfIncident(string key);
}
