/*
 * Internal incident model that applies edits from gateway objects and manages involved vehicles
 * and persons. Every change carries an update context.
 */
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using IncidentTypeUpdate = Pelravel.Responder.Core.GatewayClients.Generated.Cad.IncidentTypeUpdate;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public interface ICadIncidentInternal : ICadIncident, ICadRootEntity, IAssociateIncident
{
    void UpdateFromIncidentEditDto(IncidentTypeUpdate editDto, ICadUpdateContext updateContext);

    void UpdateFromAddressEditDto(Address dto, ICadUpdateContext updateContext);

    /// <summary>
    /// isLocalModified defaults to true, so a caller must pass false explicitly to add or update a
    /// vehicle that is not marked as locally modified.
    /// </summary>
    void AddOrUpdateVehicle(InvolvedVehicle vehicle, ICadUpdateContext context, bool isLocalModified = true);

    /// <summary>
    /// Vehicles can be removed by model or by key, and both overloads return a bool.
    /// </summary>
    bool RemoveVehicle(ICadIncidentInvolvedVehicle vehicle, ICadUpdateContext updateContext);

    bool RemoveVehicle(string key, ICadUpdateContext updateContext);

    /// <summary>
    /// Persons follow the same pattern as vehicles, including the isLocalModified default of true.
    /// </summary>
    void AddOrUpdatePerson(Subject subject, ICadUpdateContext updateContext, bool isLocalModified = true);

    bool RemovePerson(ICadIncidentInvolvedPerson person, ICadUpdateContext updateContext);

    bool RemovePerson(string key, ICadUpdateContext updateContext);
}
