using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;

namespace Pelravel.Responder.Search.Services.Models;

/// <summary>
/// Handle a StateQuery/RMS query search request. This will be instantiated by a <see cref="ISearchService"/>. Clients
/// should call <see cref="SubmitAsync"/> to submit the search.
/// </summary>
public interface ISearch
{
    /// <summary>
    /// Triggered when there is a notable change to a search response
    /// </summary>
    event EventHandler ResponseReceived;
    /// <summary>
    /// Triggered when there is a notable change to the search state
    /// </summary>
    event EventHandler StateUpdated;
    /// <summary>
    /// Triggered when there is a change to the databases list, which is relevant for <see cref="SearchState.InProgress"/>
    /// </summary>
    event EventHandler DatabasesUpdated;
    /// <summary>
    /// Triggered when a search state or responses expiry time has been exceeded
    /// </summary>
    event EventHandler<SearchExpiryType> ExpiryTimeExceeded;

    string Id { get; }
    SearchType SearchType { get; }
    SearchState SearchState { get; }
    DateTimeOffset TimeInitiated { get; }
    DateTimeOffset Expires { get; }
    DateTimeOffset ResponsesExpire { get; }
    bool AreResponsesExpired { get; }
    DateTimeOffset ActiveExpires { get; }

    /// <summary>
    /// Get the search's databases
    /// </summary>
    /// <returns>The search's databases</returns>
    IReadOnlyCollection<ISearchDatabase> Databases { get; }
    ISearchAlertSummary AlertSummary { get; }
    public string SearchInputFormName { get; }
    public ISearchInputForm SearchInputForm { get; }
    string TimelineTitle { get; }

    /// <summary>
    /// Submit the search asynchronously
    /// </summary>
    Task SubmitAsync();
    bool HasNewResponses { get; }
    bool IsAwaitingResponseReDownload { get; }

    public bool HasSearchedDatabaseCategory(SearchDatabaseCategory category);

    /// <summary>
    /// Toggles the flags for each response for the databases to mark them as read;
    /// </summary>
    void MarkNewResponsesAsRead();
    string ErrorMessage { get; }
}
