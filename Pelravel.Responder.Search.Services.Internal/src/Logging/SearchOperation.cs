/*
 * Names the search operations, submit and add-response, for use in logging.
 */
namespace Pelravel.Responder.Search.Services.Internal.Logging;

public enum SearchOperation
{
    SubmitSearch,
    AddSearchResponse
}
