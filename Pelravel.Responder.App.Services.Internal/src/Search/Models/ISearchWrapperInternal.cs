/*
 * A disposable holder, keyed by ID, for one search. It takes a search with a bool result, adds
 * responses and flags a response for re-download.
 */
namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public interface ISearchWrapperInternal : IDisposable
{
    string Id { get; }
    
    ISearchInternal Search { get; }
    
    bool AddSearch(ISearchInternal search);

    void AddResponse(ISearchResponseInternal response);

    void NotifySearchResponsePendingReDownload(string responseId);
}
