namespace Pelravel.Responder.Search.Services.Models;

/// <summary>
/// The run state of a search
/// </summary>
public enum SearchState
{
    /// <summary>
    /// Search has not been submitted to a databases/source.
    /// </summary>
    UnSubmitted,
    /// <summary>
    /// Search is in progress.
    /// </summary>
    InProgress,
    /// <summary>
    /// Search is complete.
    /// </summary>
    Complete,
    /// <summary>
    /// Search failed to submit.
    /// </summary>
    FailedToSubmit
}
