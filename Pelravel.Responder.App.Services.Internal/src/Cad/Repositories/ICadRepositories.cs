/*
 * The stores of the CAD data kept on this machine: the provisioning, the session, the active
 * plans, and the incidents and units with their comments, hazards, previous incidents and unit
 * locations.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Dtos;
using Pelravel.Responder.App.Services.Internal.Cad.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.App.Services.Internal.Cad.Repositories;

public interface ICadProvisioningRepository : IItemRepository<SavedCadProvisioning>;

public interface ICadSessionRepository : IItemRepository<SessionStatusAndContents>;

public interface ICadActivePlansRepository : IItemRepository<ActivePlans>;

public interface ICadIncidentRepository : ICollectionRepository<AnnotatedIncident>;

public interface ICadUnitRepository : ICollectionRepository<AnnotatedUnit>;

public interface ICadIncidentCommentsRepository : ICollectionRepository<SavedIncidentComments>;

public interface ICadPremiseHazardRepository : ICollectionRepository<SavedPremiseHazards>;

public interface ICadPreviousIncidentsRepository : ICollectionRepository<SavedPreviousIncidents>;

public interface ICadUnitLocationRepository : ICollectionRepository<EventResponseUnitLocation>;
