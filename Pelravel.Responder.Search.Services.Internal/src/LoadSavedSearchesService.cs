/*
 * Restores saved search queries and result references from their repositories when a session
 * loads. LoadAsync reads both lists into fields, and LoadProvisioningAwareAsync must follow it
 * because it dereferences those fields and then clears them. Expired queries and references are
 * deleted from storage. Live queries are rebuilt through the search service. Live references are
 * announced to the search service as pending re-download and queued as download tasks on a runner
 * built from the DownloadResultReference settings.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Search.Services.Internal.Context;
using Pelravel.Responder.Search.Services.Internal.Extensions;
using Pelravel.Responder.Search.Services.Internal.Models;
using Pelravel.Responder.Search.Services.Internal.Repositories;

namespace Pelravel.Responder.Search.Services.Internal;

public class LoadSavedSearchesService:
    ISessionAware
{
    private readonly ISearchRequestRepository _searchRequestRepository;
    private readonly ISearchResultReferenceRepository _searchResultReferenceRepository;
    private readonly ISearchServiceInternal _searchService;
    private readonly IParameterizedFactory<DownloadSearchResultReferencePendingTask, SearchResultReference> _downloadPendingTaskFactory;
    private readonly IPendingTaskRunner _downloadPendingTaskRunner;
    private readonly ILogger<LoadSavedSearchesService> _logger;

    public LoadSavedSearchesService(
        ISearchRequestRepository              searchRequestRepository,
        ISearchResultReferenceRepository      searchResultReferenceRepository,
        ISearchServiceInternal                searchService,
        IPendingTaskRunnerFactory             pendingTaskRunnerFactory,
        IParameterizedFactory<DownloadSearchResultReferencePendingTask, SearchResultReference> downloadPendingTaskFactory,
        IOptions<SearchSettings>              settingsOptions,
        ILogger<LoadSavedSearchesService>     logger)
    {
        _searchRequestRepository = searchRequestRepository;
        _searchResultReferenceRepository = searchResultReferenceRepository;
        _logger = logger;
        _searchService = searchService;
        _downloadPendingTaskFactory = downloadPendingTaskFactory;

        var settings = settingsOptions.Value;
        // One runner is created per service instance, and every download task queued by this
        // service goes to it.
        _downloadPendingTaskRunner = pendingTaskRunnerFactory.Create(settings.DownloadResultReference);
    }

    /// <summary>
    /// Filled by LoadAsync and reset to null after processing or by Unload.
    /// </summary>
    private List<QueryV2> _searches = null!;
    private List<SearchResultReference> _searchResultReferences = null!;

    public async Task LoadAsync()
    {
        _searches = (await _searchRequestRepository.GetAllAsync()).ToList();
        _searchResultReferences = (await _searchResultReferenceRepository.GetAllAsync()).ToList();
    }
        
    public async Task LoadProvisioningAwareAsync(CancellationToken token)
    {
        // All queries are processed concurrently, and all of them finish before any result
        // reference is processed.
        await Task.WhenAll(_searches.Select(search => ProcessQueryAsync(search, token)));
        await Task.WhenAll(_searchResultReferences.Select(ProcessResultReferenceAsync));

        // Clearing here means a later call needs a fresh LoadAsync first, or the Select calls
        // above hit null lists.
        _searches = null!;
        _searchResultReferences = null!;
    }

    private async Task ProcessQueryAsync(QueryV2 query, CancellationToken cancellationToken)
    {
        if (query.IsExpired())
        {
            // An expired query is only deleted from storage and never reaches the search service.
            await _searchRequestRepository.RemoveAsync(query.Id);
            return;
        }

        await _searchService.AddSavedSearchQueryAsync(query, cancellationToken);
    }

    private async Task ProcessResultReferenceAsync(SearchResultReference resultReference)
    {
        // A null expiry makes this comparison false, so undated references are deleted, as are
        // references expiring exactly now.
        if (resultReference.ExpiryDateTime > DateTimeOffset.Now)
        {
            // The search collection is told about the pending re-download before the task is
            // queued for it.
            _searchService.NotifySearchResponsePendingReDownload(resultReference);

            // The task is only queued here and not awaited; the download runs later on the runner.
            // The return skips the deletion below.
            CreateDownloadPendingTask(resultReference);
            return;
        }

        await _searchResultReferenceRepository.RemoveAsync(resultReference.ResultId);
    }

    private void CreateDownloadPendingTask(SearchResultReference resultReference)
    {
        // The reference is passed to the factory as the task's parameter.
        var task = _downloadPendingTaskFactory.Create(resultReference);
        _downloadPendingTaskRunner.Add(task);
    }

    public void Unload()
    {
        _searches = null!;
        _searchResultReferences = null!;
    }
}
