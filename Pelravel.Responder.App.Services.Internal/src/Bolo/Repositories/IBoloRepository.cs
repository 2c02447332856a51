/*
 * The stored bolos of the signed-in user, with their server metadata, keyed by bolo id.
 */
using Pelravel.Responder.App.Services.Internal.Bolo.Dtos;
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Repositories;

public interface IBoloRepository : ICollectionRepository<AnnotatedBolo>
{
}
