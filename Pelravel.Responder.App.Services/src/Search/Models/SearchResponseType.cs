/*
 * Lists the outcome kinds of one search response, from no match through parsed results to errors
 * and sign-in failures, and a response from the history of searches.
 */
namespace Pelravel.Responder.App.Services.Search.Models;

public enum SearchResponseType
{
    NoMatch,
    Parsed,
    Unparsed,
    Error,
    NotAuthenticated,
    History,
}
