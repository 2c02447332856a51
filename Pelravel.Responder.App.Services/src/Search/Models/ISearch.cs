/*
 * Models one search from creation to expiry. ISearchInputForm.CreateSearch builds it and
 * SubmitAsync sends it. Databases, responses and alerts arrive later and are announced by
 * DatabasesUpdated, ResponseReceived and StateUpdated. The search carries separate expiry times,
 * and ExpiryTimeExceeded passes a SearchExpiryType that tells whether the search itself or only
 * its responses expired.
 */
using System.Collections.Generic;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Search.Models;

public enum SearchExpiryType
{
    Search,
    SearchResponses,
}

/// <summary>
/// Data model for a cad initiated Search. Outlines the key aspects of the search including incident, search database,
/// and useful metadata.
/// </summary>
public interface ISearch : IAssociateIncident, IFilterable
{
    event EventHandler? ResponseReceived;
    event EventHandler? StateUpdated;
    event EventHandler? DatabasesUpdated;
    event EventHandler<SearchExpiryType>? ExpiryTimeExceeded;

    string Id { get; }
    ICadIncidentKey IncidentKey { get; }
    SearchType SearchType { get; }
    SearchState SearchState { get; }
    DateTimeOffset TimeInitiated { get; }
    DateTimeOffset Expires { get; }
    DateTimeOffset ResponsesExpire { get; }
    bool AreResponsesExpired { get; }
    DateTimeOffset ActiveExpires { get; }
    IReadOnlyCollection<ISearchDatabase> Databases { get; }
    ISearchAlertSummary AlertSummary { get; }

    string SearchInputFormName { get; }
    /// <summary>
    /// This is nullable, unlike SearchInputFormName, so code reading it must handle a missing form.
    /// </summary>
    ISearchInputForm? SearchInputForm { get; }

    string TimelineTitle { get; }
    bool HasNewResponses { get; }
    bool IsAwaitingResponseReDownload { get; }
    string ErrorMessage { get; }
    bool IsSubmittedByCurrentUser { get; }
    string SubmitterName { get; }

    /// <summary>
    /// Checks by category, such as Rms or CommonQuery, rather than by database source.
    /// </summary>
    bool HasSearchedDatabaseCategory(SearchDatabaseCategory category);
    void MarkNewResponsesAsRead();
    Task SubmitAsync();
}
