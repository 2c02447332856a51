/*
 * Stored collection of annotated incident details, adding asynchronous removal by CadIncidentKey
 * to the generic collection repository.
 */
using Pelravel.Responder.Cad.Services.Internal.Dtos;
using Pelravel.Responder.Cad.Services.Internal.Models.Incident;
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.Cad.Services.Internal.Repositories;

public interface ICadIncidentDetailsRepository : ICollectionRepository<AnnotatedIncidentDetails>
{
    public Task RemoveAsync(CadIncidentKey cadIncidentKey);
}
