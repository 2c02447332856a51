using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Search.Services.Models;

public interface IBaseSearchResult : IRootNode
{
    /// <summary>
    /// Gets the id.
    /// </summary>
    /// <returns>The id.</returns>
    public string Id { get; }

    /// <summary>
    /// Gets the search response
    /// </summary>
    /// <returns>The search response</returns>
    public ISearchResponse SearchResponse { get; }

    /// <summary>
    /// Gets a ISearchAlertSummary that provides a summary of this search result's alert status.
    /// </summary>
    /// <returns><see cref="ISearchAlertSummary"/></returns>
    public ISearchAlertSummary AlertSummary { get; }

    public void LoadValues();
}
