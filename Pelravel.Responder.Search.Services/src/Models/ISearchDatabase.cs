using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Search.Services.Models;

/// <summary>
/// A database that has been included in the search
/// </summary>
public interface ISearchDatabase
{
    /// <summary>
    /// Triggered whenever there is a notable change to this database's state.
    /// </summary>
    event EventHandler StateUpdated;
    /// <summary>
    /// Triggered whenever there is a notable change to this database's responses, either changes to the existing
    /// responses collection and/or any changes within the responses' properties
    /// </summary>
    event EventHandler ResponsesUpdated;
    /// <summary>
    /// Gets the source identifier.
    /// </summary>
    /// <returns>The source.</returns>
    string Source { get; }
    /// <summary>
    /// Gets the label.
    /// </summary>
    /// <returns>The label.</returns>
    string Label { get; }
    SearchDatabaseCategory DatabaseCategory { get; }
    ISearchAlertSummary AlertSummary { get; }

    /// <summary>
    /// Get the database responses
    /// </summary>
    /// <returns>the database responses</returns>
    IReadOnlyCollection<ISearchResponse> Responses { get; }
    bool HasResponses { get; }

    /// <summary>
    /// Sets all of the database responses to read
    /// </summary>
    void MarkAllResponsesAsRead();
}
