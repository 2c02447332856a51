/*
 * Internal search response that keeps its gateway DTO and can be marked as read.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Models;

public interface ISearchResponseInternal : ISearchResponse
{
    SearchResponse ResponseDto { get; }

    void MarkAsRead();
}
