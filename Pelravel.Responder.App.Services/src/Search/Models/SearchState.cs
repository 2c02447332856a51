/*
 * Lists the lifecycle of a search: not yet submitted, in progress, complete, or failed to submit.
 */
namespace Pelravel.Responder.App.Services.Search.Models;

public enum SearchState
{
    UnSubmitted,
    InProgress,
    Complete,
    FailedToSubmit,
}
