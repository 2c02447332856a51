/*
 * Stored collection of annotated incident details that adds asynchronous removal by dispatch
 * incident key.
 */
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.App.Services.Internal.Cad.Repositories;

public interface ICadIncidentDetailsRepository : ICollectionRepository<Dtos.AnnotatedIncidentDetails>
{
    Task RemoveAsync(CadIncidentKey cadIncidentKey);
}
