/*
 * Lists the outcomes a search response can have, from no match, through parsed or unparsed
 * results, to error or not authenticated.
 */
namespace Pelravel.Responder.Search.Services.Models;

public enum SearchResponseType
{
    NoMatch,
    Parsed,
    Unparsed,
    Error,
    NotAuthenticated,
}
