/*
 * Represents one reply from a data source, typed as no match, parsed, unparsed, error or not
 * authenticated. It holds structured and image results, the raw response strings, highlights from
 * the entity gateway and an IsNew flag.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.App.Services.Search.Models;

public interface ISearchResponse
{
    string Id { get; }
    SearchDatabaseCategory DatabaseCategory { get; }
    string DataSource { get; }
    SearchResponseType ResponseType { get; }
    ISearchAlertSummary AlertSummary { get; }
    IReadOnlyCollection<ISearchResult> Results { get; }
    IReadOnlyCollection<IImageSearchResult> ImageResults { get; }
    IReadOnlyCollection<string> RawResponse { get; }
    bool IsNew { get; }
    ICollection<ResponseHighlight> Highlights { get; }
}
