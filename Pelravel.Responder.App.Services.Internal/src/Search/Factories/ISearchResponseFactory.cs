/*
 * Asynchronously wraps a gateway search response DTO in an internal response model.
 */
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using SearchResponse = Pelravel.Responder.Core.GatewayClients.Generated.Search.SearchResponse;

namespace Pelravel.Responder.App.Services.Internal.Search.Factories;

public interface ISearchResponseFactory
{
    Task<ISearchResponseInternal> CreateSearchResponseAsync(SearchResponse searchResponse);
}
