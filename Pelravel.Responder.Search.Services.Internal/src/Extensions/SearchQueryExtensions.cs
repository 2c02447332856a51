/*
 * Treats a query as expired only when it has an expiry time and that time is earlier than now.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;

namespace Pelravel.Responder.Search.Services.Internal.Extensions;

public static class SearchQueryExtensions
{
    public static bool IsExpired(this QueryV2 query)
    {
        return query.Expires is { } expires && expires < DateTimeOffset.Now;
    }
}
