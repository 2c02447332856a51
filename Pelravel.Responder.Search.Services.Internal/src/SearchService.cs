/*
 * Adds, restores and expires searches on top of the shared search collection. Searches and
 * responses downloaded during the session are added to the collection and also persisted: queries
 * go to the request repository, and responses become result references with their expiry. Saved
 * ones restored at load are only added to the collection. The constructor subscribes to the
 * collection's expiry events. Each expiry is handled inside a user session: an expired search is
 * removed from the collection and its stored query deleted, while expired results have their
 * stored references deleted one at a time. Unload disposes every search in the collection.
 */
using System;
using DynamicData;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.Util.IdGeneration;
using Pelravel.Responder.Search.Services.Internal.Context;
using Pelravel.Responder.Search.Services.Internal.Extensions;
using Pelravel.Responder.Search.Services.Internal.Factories;
using Pelravel.Responder.Search.Services.Internal.Models;
using Pelravel.Responder.Search.Services.Internal.Repositories;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal;

public class SearchService : ISearchServiceInternal, ISearchService, ISessionAware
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

        // Expiry events raised by any search in the collection reach OnExpiryTimeExceeded.
        _searchCollection.ExpiryTimeExceeded += OnExpiryTimeExceeded;
    }

    public IObservable<IChangeSet<ISearch, string>> ConnectToSearchChanges() => _searchCollection.ConnectToSearches();

    public async Task AddSearchAsync(ISearchInternal search)
    {
        // The search is added to the collection before its query is persisted, and the query is
        // written even if the wrapper rejects and disposes the search.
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
        var searchForm = new Lazy<ISearchInputForm>(()=> _searchFormFactory.CreateSearchInputFormFromQuery(searchQuery));
            
        var search = await _searchFactory.CreateSearchAsync(searchForm, searchQuery, cancellationToken);
        await AddSearchAsync(search);
    }

    public async Task AddDownloadedSearchResponseAsync(SearchResponse searchResponse, DateTimeOffset? expiry, CancellationToken cancellationToken)
    {
        // Downloaded responses are flagged as new, while AddSavedSearchResponseAsync flags
        // restored ones as not new.
        searchResponse.IsNew = true;
        await _searchCollection.AddSearchResponseAsync(searchResponse);

        // The reference stores the response id, the request id and the expiry, and it is stored
        // only after the response is in the collection.
        await StoreReferenceAsync(searchResponse.Id, searchResponse.Header.RequestId, expiry);
    }

    public async Task AddSavedSearchQueryAsync(QueryV2 searchQuery, CancellationToken cancellationToken)
    {
        // Failures are logged instead of thrown, so one bad saved query does not fault the
        // Task.WhenAll over all saved queries.
        try
        {
            var searchForm = new Lazy<ISearchInputForm>(()=> _searchFormFactory.CreateSearchInputFormFromQuery(searchQuery));
            var search = await _searchFactory.CreateSearchAsync(searchForm, searchQuery, cancellationToken);
            _searchCollection.AddSearch(search);
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Could not load search {searchQueryId} from storage", searchQuery.Id);
        }
    }

    public void NotifySearchResponsePendingReDownload(SearchResultReference reference) => _searchCollection.NotifySearchResponsePendingReDownload(reference);

    public async Task AddSavedSearchResponseAsync(SearchResponse searchResponse, CancellationToken cancellationToken)
    {
        // No reference is stored, because a restored response already comes from a stored
        // reference.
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
            case SearchExpiryType.Result:
                OnSearchResponsesExpired(search);
                break;
            default:
                // Any other expiry type throws inside the collection's event raise.
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// This is async void, so exceptions cannot reach the event raiser and must be caught and
    /// logged here.
    /// </summary>
    private async void OnSearchExpired(ISearchInternal search)
    {
        try
        {
            await _sessionService.RunInSessionAsync(_ => ProcessSearchExpiredAsync(search));
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to process references in session");
        }
    }

    private async Task ProcessSearchExpiredAsync(ISearchInternal search)
    {
        var searchId = search.Id;
        // The search leaves the collection before its stored query is deleted.
        _searchCollection.RemoveAndDispose(searchId);

        await _searchRequestRepository.RemoveAsync(searchId);
    }

    private async void OnSearchResponsesExpired(ISearchInternal search)
    {
        try
        {
            await _sessionService.RunInSessionAsync(_ => ProcessSearchResponsesExpiredAsync(search));
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to process expired results");
        }
    }

    private async Task ProcessSearchResponsesExpiredAsync(ISearchInternal search)
    {
        // The ids are copied with ToList before any deletion starts. Each deletion runs
        // concurrently and logs its own failure, so repository errors do not fault the
        // Task.WhenAll. Only the stored references are deleted here, not the responses held by the
        // search.
        await Task.WhenAll(search.DatabasesInternal
            .SelectMany(x => x.ResponsesInternal)
            .Select(x => x.Id)
            .ToList()
            .Select(TryRemoveSearchResponseAsync));
    }

    private async Task TryRemoveSearchResponseAsync(string id)
    {
        try
        {
            await _searchResultReferenceRepository.RemoveAsync(id);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed remove search response {id}", id);
        }
    }
}
