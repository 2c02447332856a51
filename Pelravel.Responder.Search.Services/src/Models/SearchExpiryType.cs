/*
 * Tells whether an expiry applies to the whole search or only to its responses.
 */
namespace Pelravel.Responder.Search.Services.Models;

public enum SearchExpiryType
{
    Search,
    SearchResponses
}
