/*
 * Pairs a search with the responses that arrive for it, whether they come before or after the
 * search is attached. Responses are deduplicated by id. Those arriving before AddSearch are
 * buffered and replayed once the search is set, unless its responses have expired. Ids announced
 * as pending re-download are tracked so the search can be told when pending responses exist and
 * when the last one arrives. One lock guards all state, but responses are handed to the search
 * outside it.
 */
using Pelravel.Responder.App.Services.Internal.Search.Factories;

namespace Pelravel.Responder.App.Services.Internal.Search.Models
{
    /// <inheritdoc />
    public class SearchWrapper : ISearchWrapperInternal
    {
        /// <summary>
        /// Every response id ever accepted; a repeated id is ignored.
        /// </summary>
        private readonly HashSet<string> _responseIds = new();
        /// <summary>
        /// Ids announced as pending that have not yet arrived.
        /// </summary>
        private readonly HashSet<string> _pendingResponses = new();

        private ISearchInternal? _search;

        // as an optimization to not double up on RAM
        private List<ISearchResponseInternal>? _unhandledResponses = new();

        private readonly object _lock = new();

        /// <inheritdoc />
        public SearchWrapper(string id, ISearchResponseFactory searchResultListFactory)
        {
            Id = id;
        }

        /// <inheritdoc />
        public string Id { get; }

        /// <inheritdoc />
        public ISearchInternal? Search
        {
            get
            {
                lock (_lock)
                {
                    return _search;
                }
            }
        }

        /// <inheritdoc />
        public bool AddSearch(ISearchInternal search)
        {
            List<ISearchResponseInternal>? responses;

            lock (_lock)
            {
                // Only the first search is kept; later calls return false and change nothing.
                if (_search != null) return false;

                _search = search;

                responses = _unhandledResponses;
                _unhandledResponses = null;

                if (_pendingResponses.Any())
                {
                    _search.NotifyPendingResponse();
                }
            }

            // Buffered responses are dropped once ResponsesExpire has passed. Their ids stay in
            // _responseIds, so a resend is still ignored.
            if (search.ResponsesExpire > DateTime.Now)
            {
                foreach (var response in responses)
                {
                    AddResponseToSearch(search, response);
                }
            }

            return true;
        }

        /// <inheritdoc />
        public void AddResponse(ISearchResponseInternal response)
        {
            var search = AddChangeOrReturnSearch(response);
            if (search != null)
            {
                AddResponseToSearch(search, response);
            }
        }

        /// <inheritdoc />
        public void NotifySearchResponsePendingReDownload(string responseId)
        {
            lock (_lock)
            {
                // A response that has already arrived is not marked pending.
                if (_responseIds.Contains(responseId)) return;

                _pendingResponses.Add(responseId);
                _search?.NotifyPendingResponse();
            }
        }

        private static void AddResponseToSearch(ISearchInternal search, ISearchResponseInternal response)
        {
            search.AddSearchResponse(response);
        }

        private ISearchInternal? AddChangeOrReturnSearch(ISearchResponseInternal response)
        {
            lock (_lock)
            {
                if (!_responseIds.Add(response.Id))
                {
                    return null;
                }

                if (_pendingResponses.Remove(response.Id))
                {
                    // Notifies only when the last pending id arrives; with pending {a, b}, a
                    // arriving does nothing and b then triggers the notification.
                    if (_pendingResponses.Count == 0)
                    {
                        _search?.NotifyPendingResponsesDownloaded();
                    }
                }

                if (_search == null)
                {
                    // The buffer is non-null here because it is only cleared in AddSearch, at the
                    // moment _search is set.
                    _unhandledResponses!.Add(response);
                    return null;
                }

                return _search;
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _search?.Dispose();
        }
    }
}
