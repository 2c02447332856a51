/*
 * Turns a gateway SearchResponse DTO into an internal search response model, asynchronously.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Search.Services.Internal.Models;

namespace Pelravel.Responder.Search.Services.Internal.Factories;

public interface ISearchResponseFactory
{
    Task<ISearchResponseInternal> CreateSearchResponseAsync(SearchResponse searchResponse);
}
