/*
 * Internal incident model that adds mutations to the public incident. It applies incident type and
 * address edit DTOs and can add, update or remove involved vehicles and persons. Every mutation
 * runs within an ICadUpdateContext. It is also a root entity and root model, so it carries the
 * shared lock.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.MasterEntityConverter;
using Pelravel.Responder.Cad.Services.Internal.Models.Storage;
using Pelravel.Responder.Cad.Services.Models.Incident;
using IncidentTypeUpdate = Pelravel.Responder.Core.GatewayClients.Generated.Cad.IncidentTypeUpdate;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public interface ICadIncidentInternal : ICadIncident, ICadRootEntity, ICadRootModel
{
    void UpdateFromIncidentEditDto(IncidentTypeUpdate editDto, ICadUpdateContext updateContext);

    void UpdateFromAddressEditDto(Address dto, ICadUpdateContext updateContext);

    /// <summary>
    /// isLocalModified defaults to true, so callers must pass false explicitly to record the change
    /// as not local.
    /// </summary>
    void AddOrUpdateVehicle(InvolvedVehicle vehicle, ICadUpdateContext context, bool isLocalModified = true);

    /// <summary>
    /// Removal returns a bool and is available either by the entity itself or by its string key;
    /// the same holds for persons.
    /// </summary>
    bool RemoveVehicle(ICadIncidentInvolvedVehicle vehicle, ICadUpdateContext updateContext);

    bool RemoveVehicle(string key, ICadUpdateContext updateContext);

    void AddOrUpdatePerson(Subject subject, ICadUpdateContext updateContext, bool isLocalModified = true);

    bool RemovePerson(ICadIncidentInvolvedPerson person, ICadUpdateContext updateContext);

    bool RemovePerson(string key, ICadUpdateContext updateContext);
}
