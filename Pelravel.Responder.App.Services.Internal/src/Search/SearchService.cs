/*
 * Sits between callers, the live search collection, and the stores for queries and result
 * references. Searches and responses downloaded from the server are added to the collection and
 * persisted. Those reloaded from storage are only added back to the collection. The constructor
 * subscribes to the collection's expiry event, and each expiry is handled inside a user session.
 * An expired search is dropped from memory and from the query store, and expired results lose
 * their stored references.
 */
using System.Linq;
using System.Threading.Tasks;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Search.Factories;
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Internal.Search.Repositories;
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using SearchResponse = Pelravel.Responder.Core.GatewayClients.Generated.Search.SearchResponse;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Util.Event;

namespace Pelravel.Responder.App.Services.Internal.Search
{
    public class SearchService : ISearchServiceInternal
    {
        private readonly ISearchRequestRepository _searchRequestRepository;
        private readonly ISearchResultReferenceRepository _searchResultReferenceRepository;
        private readonly ISearchFactory _searchFactory;
        private readonly ISearchFormFactoryInternal _searchFormFactory;
        private readonly IUserSessionService _sessionService;
        private readonly ISearchCollection _searchCollection;
        private readonly ILogger<SearchService> _logger;

        public SearchService(
            ISearchRequestRepository searchRequestRepository,
            ISearchFactory searchFactory,
            ISearchFormFactoryInternal searchFormFactory,
            ISearchResultReferenceRepository searchResultReferenceRepository,
            IUserSessionService sessionService,
            ISearchCollection searchCollection,
            ILogger<SearchService> logger)
        {
            _searchRequestRepository = searchRequestRepository;
            _searchFactory = searchFactory;
            _searchFormFactory = searchFormFactory;
            _searchResultReferenceRepository = searchResultReferenceRepository;
            _sessionService = sessionService;
            _searchCollection = searchCollection;
            _logger = logger;

            // Subscribing here means every search added through this collection reports its expiry
            // to this service.
            _searchCollection.ExpiryTimeExceeded += OnExpiryTimeExceeded;
        }

        public IObservable<IChangeSet<ISearch, string>> ConnectToSearchChanges()
        {
            return _searchCollection.ConnectToSearches();
        }

        public async Task AddSearchAsync(ISearchInternal search)
        {
            // The query is stored after the collection add. Only the query is persisted, not the
            // search object.
            _searchCollection.AddSearch(search);

            await _searchRequestRepository.PutAsync(search.Query);
        }

        private Task StoreReferenceAsync(string responseId, string searchId, DateTimeOffset? expiration)
        {
            var reference = new SearchResultReference(responseId, searchId, expiration);
            return _searchResultReferenceRepository.PutAsync(reference);
        }

        public async Task AddDownloadedSearchQueryAsync(QueryV2 searchQuery, CancellationToken cancellationToken)
        {
            // Lazy defers building the input form until something reads it.
            var searchInputForm = new Lazy<ISearchInputForm>(() => _searchFormFactory.CreateSearchInputFormFromQuery(searchQuery));
            var search = await _searchFactory.CreateSearchAsync(searchInputForm, searchQuery, cancellationToken);

            await AddSearchAsync(search);
        }


        public async Task AddDownloadedSearchResponseAsync(SearchResponse searchResponse, DateTimeOffset? expiry, CancellationToken cancellationToken)
        {
            // Downloaded responses are flagged new and get a stored reference that pairs the
            // response id with its search id and expiry. Saved responses get neither.
            searchResponse.IsNew = true;
            await _searchCollection.AddSearchResponseAsync(searchResponse);
            await StoreReferenceAsync(searchResponse.Id, searchResponse.Header.RequestId, expiry);
        }

        public async Task AddSavedSearchQueryAsync(QueryV2 searchQuery, CancellationToken cancellationToken)
        {
            // Failures are logged and swallowed, so one unreadable stored query never throws to
            // the caller.
            try
            {
                var searchInputForm = new Lazy<ISearchInputForm>(() => _searchFormFactory.CreateSearchInputFormFromQuery(searchQuery));
                var search = await _searchFactory.CreateSearchAsync(searchInputForm, searchQuery, cancellationToken);

                // Unlike AddSearchAsync, the query is not written back to the request store.
                _searchCollection.AddSearch(search);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Could not load search {searchQueryId} from storage", searchQuery.Id);
            }
        }

        public void NotifySearchResponsePendingReDownload(SearchResultReference reference)
        {
            _searchCollection.NotifySearchResponsePendingReDownload(reference);
        }

        public async Task AddSavedSearchResponseAsync(SearchResponse searchResponse, CancellationToken cancellationToken)
        {
            searchResponse.IsNew = false;
            await _searchCollection.AddSearchResponseAsync(searchResponse);
        }

        public void Unload()
        {
            _searchCollection.RemoveAndDisposeAll();
        }

        private void OnExpiryTimeExceeded(ISearchInternal search, SearchExpiryType type)
        {
            switch (type)
            {
                case SearchExpiryType.Search:
                    OnSearchExpired(search);
                    break;
                case SearchExpiryType.SearchResponses:
                    OnSearchResponsesExpired(search);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// This method is async void because it is an event handler. Nothing awaits it, so every
        /// exception must be caught inside it.
        /// </summary>
        private async void OnSearchExpired(ISearchInternal search)
        {
            try
            {
                await _sessionService.RunInSessionAsync(c => ProcessSearchExpiredAsync(search), true);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to process references in session");
            }
        }

        private async Task ProcessSearchExpiredAsync(ISearchInternal search)
        {
            var searchId = search.Id;
            // Removing from the collection disposes the search, so only the id captured above is
            // used afterwards.
            _searchCollection.RemoveAndDispose(searchId);
            await _searchRequestRepository.RemoveAsync(searchId);
        }


        private async void OnSearchResponsesExpired(ISearchInternal search)
        {
            try
            {
                await _sessionService.RunInSessionAsync(c => ProcessSearchResponsesExpiredAsync(search), true);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to process expired results");
            }
        }

        private async Task ProcessSearchResponsesExpiredAsync(ISearchInternal search)
        {
            // ToList takes the ids once, before any removal starts. For example, two databases
            // holding 2 and 1 responses give three ids and three concurrent removals.
            var idsOfExpiredResponses = search.DatabasesInternal
                .SelectMany(x => x.ResponsesInternal)
                .Select(x => x.Id)
                .ToList();

            // Each removal catches its own error, so WhenAll completes even when some fail, and
            // the refresh below always runs.
            await Task.WhenAll(idsOfExpiredResponses.Select(TryRemoveSearchResponseAsync));

            // The in-memory responses are not removed here. The refresh only lets cache observers
            // re-evaluate the search.
            _searchCollection.RefreshSearch(search);
        }

        private async Task TryRemoveSearchResponseAsync(string id)
        {
            try
            {
                await _searchResultReferenceRepository.RemoveAsync(id);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed remove search response {id}", id);
            }
        }
    }
}
