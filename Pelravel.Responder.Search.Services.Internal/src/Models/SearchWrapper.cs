/*
 * Pairs one search with the responses arriving for its id, which may come before the search is
 * attached. Responses are deduplicated by id, buffered until AddSearch, then replayed into the
 * search. It also tracks response ids announced as pending re-download, and tells the search when
 * pending responses exist and when the last one has arrived. All state is guarded by one lock,
 * while responses are handed to the search outside it.
 */
using Pelravel.Responder.Search.Services.Internal.Factories;

namespace Pelravel.Responder.Search.Services.Internal.Models;

public class SearchWrapper : ISearchWrapperInternal
{
    private ISearchInternal _search;
    /// <summary>
    /// Every response id seen so far; used both to drop duplicates and to ignore pending notices
    /// for responses already held.
    /// </summary>
    private readonly HashSet<string> _responseIds = new();
    /// <summary>
    /// Ids announced as pending re-download that have not arrived yet.
    /// </summary>
    private readonly HashSet<string> _pendingResponses = new();
    /// <summary>
    /// Buffer for responses received before a search is attached; set to null once a search is
    /// taken.
    /// </summary>
    private List<ISearchResponseInternal> _unhandledResponses = new();
    private readonly object _lock = new();

    public SearchWrapper(string id, ISearchResponseFactory searchResultListFactory)
    {
        Id = id;
    }

    public string Id { get; }

    public ISearchInternal Search
    {
        get
        {
            lock (_lock)
            {
                return _search;
            }
        }
    }

    public bool AddSearch(ISearchInternal search)
    {
        List<ISearchResponseInternal> existingResponses;
        lock (_lock)
        {
            // Only the first search is accepted; later calls return false and leave the existing
            // one in place.
            if (_search != null)
            {
                return false;
            }
            _search = search;
            existingResponses = _unhandledResponses;
            _unhandledResponses = null;
            // Re-downloads announced before the search existed are reported to it now.
            if (_pendingResponses.Any())
            {
                _search.NotifyPendingResponse();
            }
        }
        
        // If the search's responses have already expired, the buffered responses are dropped, but
        // the search still counts as added.
        if (search.ResponsesExpire <= DateTime.Now)
        {
            return true;
        }
        // Buffered responses are replayed outside the lock, in arrival order.
        foreach (var response in existingResponses)
        {
            AddResponseToSearch(search, response);
        }
        return true;
    }

    public void AddResponse(ISearchResponseInternal response)
    {
        // Null means the response was a duplicate or was buffered because no search is attached
        // yet.
        var search = AddChangeOrReturnSearch(response);
        if (search == null)
        {
            return;
        }

        AddResponseToSearch(search, response);
    }

    public void NotifySearchResponsePendingReDownload(string responseId)
    {
        lock (_lock)
        {
            // An id that has already been received needs no re-download tracking.
            if (_responseIds.Contains(responseId))
            {
                // We already have the response
                return;
            }

            _pendingResponses.Add(responseId);
            _search?.NotifyPendingResponse();
        }
    }
    
    private void AddResponseToSearch(ISearchInternal search, ISearchResponseInternal response)
    {
        search.AddSearchResponse(response);
    }
    
    private ISearchInternal AddChangeOrReturnSearch(ISearchResponseInternal response)
    {
        lock (_lock)
        {
            if (!_responseIds.Add(response.Id))
            {
                // Already have response
                return null;
            }

            // Example: with {a,b} pending, a arriving leaves b pending; b arriving empties the set
            // and triggers the notification, but only if a search is attached.
            if (_pendingResponses.Remove(response.Id) && _pendingResponses.Count == 0)
            {
                _search?.NotifyPendingResponsesDownloaded();
            }
            
            if (_search == null)
            {
                _unhandledResponses.Add(response);
                return null;
            }
            return _search;
        }
    }

    public void Dispose()
    {
        // Only the attached search is disposed; buffered responses are left as they are.
        _search?.Dispose();
    }
}
