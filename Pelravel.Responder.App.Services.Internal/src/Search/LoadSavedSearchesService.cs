/*
 * Restores saved searches in two session-bound phases. LoadAsync reads every stored query and
 * result reference into memory, and LoadProvisioningAwareAsync later processes them. Expired
 * entries are removed from their repositories. Live queries are handed to the search service, and
 * live references are announced as pending re-download and then queued as download tasks on a
 * runner built from the DownloadResultReference settings. Both lists are cleared after processing
 * or on Unload, so LoadAsync must run again before another processing pass.
 */
using Pelravel.Responder.App.Services.Internal.Search.Context;
using Pelravel.Responder.App.Services.Internal.Search.Extensions;
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Internal.Search.Repositories;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Pelravel.Responder.App.Services.Internal.Search;

public class LoadSavedSearchesService : ISessionAware
{
	private readonly ISearchRequestRepository _searchRequestRepository;
	private readonly ISearchResultReferenceRepository _searchResultReferenceRepository;
	private readonly ISearchServiceInternal _searchService;
	private readonly IParameterizedFactory<DownloadSearchResultReferencePendingTask, SearchResultReference> _downloadPendingTaskFactory;
	private readonly IPendingTaskRunner _downloadPendingTaskRunner;
	private readonly ILogger<LoadSavedSearchesService> _logger;

	/// <summary>
	/// These lists are filled by LoadAsync and set back to null after processing or on Unload.
	/// </summary>
	private List<QueryV2>? _searches;
	private List<SearchResultReference>? _searchResultReferences;

	public LoadSavedSearchesService(
		ISearchRequestRepository searchRequestRepository,
		ISearchResultReferenceRepository searchResultReferenceRepository,
		ISearchServiceInternal searchService,
		IPendingTaskRunnerFactory pendingTaskRunnerFactory,
		IParameterizedFactory<DownloadSearchResultReferencePendingTask, SearchResultReference> downloadPendingTaskFactory,
		IOptions<SearchSettings> settingsOptions,
		ILogger<LoadSavedSearchesService> logger)
	{
		_searchRequestRepository = searchRequestRepository;
		_searchResultReferenceRepository = searchResultReferenceRepository;
		_logger = logger;
		_searchService = searchService;
		_downloadPendingTaskFactory = downloadPendingTaskFactory;

		SearchSettings settings = settingsOptions.Value;

		// One runner is created per service instance, and every queued download goes through it.
		// The null-forgiving operator assumes the DownloadResultReference config is present.
		_downloadPendingTaskRunner = pendingTaskRunnerFactory.Create(settings.DownloadResultReference!);
	}

	public async Task LoadAsync()
	{
		_searches = (await _searchRequestRepository.GetAllAsync()).ToList();
		_searchResultReferences = (await _searchResultReferenceRepository.GetAllAsync()).ToList();
	}

	public async Task LoadProvisioningAwareAsync(CancellationToken token)
	{
		// Both lists are dereferenced with !, so LoadAsync must have completed first. All queries
		// are processed concurrently and finish before reference processing starts.
		await Task.WhenAll(_searches!.Select(search => ProcessQueryAsync(search, token)));
		// ProcessResultReferenceAsync takes no token, so handling references ignores the
		// cancellation token.
		await Task.WhenAll(_searchResultReferences!.Select(ProcessResultReferenceAsync));

		_searches = null;
		_searchResultReferences = null;
	}

	private async Task ProcessQueryAsync(QueryV2 query, CancellationToken cancellationToken)
	{
		if (query.IsExpired())
		{
			await _searchRequestRepository.RemoveAsync(query.Id);
		}
		else
		{
			await _searchService.AddSavedSearchQueryAsync(query, cancellationToken);
		}
	}

	private async Task ProcessResultReferenceAsync(SearchResultReference resultReference)
	{
		// A null ExpiryDateTime makes this lifted comparison false, so such a reference is
		// deleted. An expiry equal to now is deleted as well, which matches the task's own expiry
		// rule.
		bool resultNotExpired = resultReference.ExpiryDateTime > DateTimeOffset.Now;

		if (resultNotExpired)
		{
			// The service is notified before the task is queued, so it learns of the pending
			// re-download before the task could deliver the response.
			_searchService.NotifySearchResponsePendingReDownload(resultReference);

			CreateDownloadPendingTask(resultReference);
		}
		else
		{
			await _searchResultReferenceRepository.RemoveAsync(resultReference.ResultId);
		}
	}

	private void CreateDownloadPendingTask(SearchResultReference resultReference)
	{
		// Each live reference gets its own task instance, created through the parameterized
		// factory with that reference.
		DownloadSearchResultReferencePendingTask pendingTask = _downloadPendingTaskFactory.Create(resultReference);

		_downloadPendingTaskRunner.Add(pendingTask);
	}

	/// <summary>
	/// This drops the loaded lists without touching either repository.
	/// </summary>
	public void Unload()
	{
		_searches = null;
		_searchResultReferences = null;
	}
}
