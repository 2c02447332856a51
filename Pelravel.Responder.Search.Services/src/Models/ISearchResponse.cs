using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;

namespace Pelravel.Responder.Search.Services.Models;

public interface ISearchResponse
{
    string Id { get; }
    SearchDatabaseCategory DatabaseCategory { get; }
    string DataSource { get; }
    SearchResponseType ResponseType { get; }
    /// <summary>
    /// Gets an ISearchAlertSummary that provides a summary of this response's search results' alert statuses.
    /// </summary>
    /// <returns><see cref="ISearchAlertSummary"/></returns>
    ISearchAlertSummary AlertSummary { get; }
    IReadOnlyCollection<ISearchResult> Results { get; }
    IReadOnlyCollection<IImageSearchResult> ImageResults { get; }
    IReadOnlyCollection<string> RawResponse { get; }
    bool IsNew { get; }
    ICollection<ResponseHighlight> Highlights { get; }
}
