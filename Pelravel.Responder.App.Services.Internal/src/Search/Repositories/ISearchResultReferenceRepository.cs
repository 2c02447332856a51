/*
 * The stored references to the signed-in user's search results, keyed by result id.
 */
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.App.Services.Internal.Search.Repositories;

public interface ISearchResultReferenceRepository : ICollectionRepository<SearchResultReference>
{
}
