/*
 * Tests whether a search query has passed its expiry time, and whether it goes to records
 * destinations alone.
 */
using Pelravel.Responder.App.Services.Search.Models;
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

    /// <summary>
    /// True when the query has destinations and every one of them is a records destination.
    /// </summary>
    public static bool IsRmsOnly(this QueryV2 query) =>
        query.Content?.Header?.Destinations is { Count: > 0 } destinations
        && destinations.All(x => x.ToDatabaseCategory() == SearchDatabaseCategory.Rms);
}
