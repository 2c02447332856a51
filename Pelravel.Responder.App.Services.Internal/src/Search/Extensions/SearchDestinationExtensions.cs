/*
 * Derives the database category from a query destination's runtime type.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;

namespace Pelravel.Responder.App.Services.Internal.Search.Extensions;

public static class SearchDestinationExtensions
{
    /// <summary>
    /// A RecordsQueryDestination, or any subtype of it, gives Rms. Every other destination,
    /// including null, gives CommonQuery.
    /// </summary>
    public static SearchDatabaseCategory ToDatabaseCategory(this QueryV2Destination destination) =>
        destination switch
        {
            RecordsQueryDestination => SearchDatabaseCategory.Rms,
            _ => SearchDatabaseCategory.CommonQuery
        };
}
