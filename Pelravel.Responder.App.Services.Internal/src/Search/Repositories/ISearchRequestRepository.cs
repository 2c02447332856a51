/*
 * The stored search queries of the signed-in user, keyed by query id.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.App.Services.Internal.Search.Repositories;

public interface ISearchRequestRepository : ICollectionRepository<QueryV2>
{
}
