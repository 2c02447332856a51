/*
 * A search response that keeps its gateway DTO and can be marked as read.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public interface ISearchResponseInternal : ISearchResponse
{
    Core.GatewayClients.Generated.Search.SearchResponse ResponseDto { get; }

    void MarkAsRead();
}
