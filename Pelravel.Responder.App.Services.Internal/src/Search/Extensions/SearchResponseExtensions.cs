/*
 * Derives a response's database category from its header.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;

namespace Pelravel.Responder.App.Services.Internal.Search.Extensions;

public static class SearchResponseExtensions
{
    /// <summary>
    /// A missing header gives a null category, which the HeaderCategory mapping turns into Other.
    /// </summary>
    public static SearchDatabaseCategory ToSearchDatabaseCategory(this SearchResponse searchResponse) =>
        (searchResponse.Header?.Category).ToSearchDatabaseCategory();
}
