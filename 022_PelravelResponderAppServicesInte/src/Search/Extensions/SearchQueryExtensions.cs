/*
 * Tests whether a search query has passed its expiry time.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;

namespace Pelravel.Responder.App.Services.Internal.Search.Extensions;

public static class SearchQueryExtensions
{
    /// <summary>
    /// A query without Expires never expires. The comparison is by instant, so differing offsets
    /// don't matter.
    /// </summary>
    public static bool IsExpired(this QueryV2 query) => 
        query.Expires.HasValue && query.Expires.Value < DateTimeOffset.Now;
}
