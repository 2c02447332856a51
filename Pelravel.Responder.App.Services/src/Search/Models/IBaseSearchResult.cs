/*
 * Serves as the base of every search result: a node tree root tied to its response and alert
 * summary, whose values are loaded through LoadValues.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.App.Services.Search.Models;

public interface IBaseSearchResult : IRootNode
{
    string Id { get; }
    ISearchResponse SearchResponse { get; }
    ISearchAlertSummary AlertSummary { get; }

    void LoadValues();
}
