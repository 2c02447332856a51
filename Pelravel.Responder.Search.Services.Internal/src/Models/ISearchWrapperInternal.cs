/*
 * Disposable holder keyed by an id that may not hold a search yet; responses and re-download
 * notices can be passed to it.
 */
namespace Pelravel.Responder.Search.Services.Internal.Models;

public interface ISearchWrapperInternal : IDisposable
{
    string Id { get; }

    ISearchInternal? Search { get; }

    /// <summary>
    ///     Adds the search.
    /// </summary>
    /// <param name="search">The search.</param>
    /// <returns>
    ///     Whether successful or not, Failure occurs if the wrapper already has a search and the new one cannot replace
    ///     it.
    /// </returns>
    bool AddSearch(ISearchInternal search);

    void AddResponse(ISearchResponseInternal response);

    /// <summary>
    /// Takes a response id, whereas the collection and service take a full SearchResultReference.
    /// </summary>
    void NotifySearchResponsePendingReDownload(string responseId);
}
