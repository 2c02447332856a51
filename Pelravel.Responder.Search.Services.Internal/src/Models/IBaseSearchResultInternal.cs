/*
 * Makes a search result a root form node that can be given its parent search response through
 * InitialiseParent.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Models;

public interface IBaseSearchResultInternal : IBaseSearchResult, IRootNode
{
    /// <summary>
    ///     Initializes the parent.
    /// </summary>
    /// <param name="parent">Result Parent.</param>
    void InitialiseParent(ISearchResponse parent);
}
