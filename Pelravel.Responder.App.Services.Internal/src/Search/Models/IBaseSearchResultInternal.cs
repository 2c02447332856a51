/*
 * A disposable search result that is given its parent response after it is created.
 */
using Pelravel.Responder.App.Services.Search.Models;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public interface IBaseSearchResultInternal : IBaseSearchResult, IDisposable
{
    void InitialiseParent(ISearchResponse parent);
}
