/*
 * Lists the search operations used in logging: submitting a search and adding a response.
 */
namespace Pelravel.Responder.App.Services.Internal.Search.Logging;

public enum SearchOperation
{
    SubmitSearch,
    AddSearchResponse,
}
