/*
 * Derives the database category from a query destination: a records destination gives Records, and
 * every other destination, including null, gives People.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Extensions;

public static class SearchDestinationExtensions
{
    public static SearchDatabaseCategory ToDatabaseCategory(this QueryV2Destination destination)
    {
        return destination is RecordsQueryDestination
            ? SearchDatabaseCategory.Records
            : SearchDatabaseCategory.People;
    }
}
