/*
 * Represents one database a search was sent to, identified by source and label and grouped into a
 * category. It raises separate events for state changes and response changes, and
 * MarkAllResponsesAsRead acts on all of its responses at once.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.App.Services.Search.Models;

public enum SearchDatabaseCategory
{
    CommonQuery,
    Rms,
    Other,
}

public interface ISearchDatabase
{
    event EventHandler? StateUpdated;
    event EventHandler? ResponsesUpdated;
    string Source { get; }
    string Label { get; }
    SearchDatabaseCategory DatabaseCategory { get; }
    ISearchAlertSummary AlertSummary { get; }
    IReadOnlyCollection<ISearchResponse> Responses { get; }
    bool HasResponses { get; }

    void MarkAllResponsesAsRead();
}
