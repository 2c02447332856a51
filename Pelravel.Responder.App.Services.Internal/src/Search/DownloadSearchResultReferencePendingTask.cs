/*
 * A pending task that either downloads one saved search result again and hands it to the search
 * service, or deletes its stored reference once it has expired. Initialize must run before
 * execution: it stores the reference and marks the task pending. TryExecuteAsync checks expiry
 * first. Only for a live reference does it download, inside a log scope tagged with that
 * reference.
 */
using Pelravel.Responder.App.Services.Internal.Search.Logging;
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Internal.Search.Repositories;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using SearchResponse = Pelravel.Responder.Core.GatewayClients.Generated.Search.SearchResponse;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.Services.Internal.Search;

public class DownloadSearchResultReferencePendingTask :
	BasePendingTask,
	IParameterized<SearchResultReference>
{
	private readonly ISearchResultReferenceRepository _searchResultReferenceRepository;
	private readonly IFactory<ISearchClient> _searchClientFactory;
	private readonly ISearchServiceInternal _searchService;

	/// <summary>
	/// This stays null until Initialize runs, and ResultId and IsResultExpired both dereference it.
	/// </summary>
	private SearchResultReference _reference = null!;

	public DownloadSearchResultReferencePendingTask(
		ILogger<DownloadSearchResultReferencePendingTask> logger,
		ISearchResultReferenceRepository searchResultReferenceRepository,
		IFactory<ISearchClient> searchClientFactory,
		ISearchServiceInternal searchService)
			: base(logger)
	{
		_searchResultReferenceRepository = searchResultReferenceRepository;
		_searchClientFactory = searchClientFactory;
		_searchService = searchService;
	}

	/// <summary>
	/// The client is requested from the factory each time this property is read.
	/// </summary>
	private ISearchClient Client => _searchClientFactory.Create();

	private string ResultId => _reference.ResultId;

	/// <summary>
	/// A missing expiry counts as expired, and so does one at or before now. For example, an expiry
	/// of 10:00 checked at exactly 10:00 is expired.
	/// </summary>
	private bool IsResultExpired => !_reference.ExpiryDateTime.HasValue || _reference.ExpiryDateTime <= DateTimeOffset.Now;

	public void Initialize(SearchResultReference reference)
	{
		_reference = reference;

		SetPending();
	}

	protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
	{
		if (IsResultExpired)
		{
			// Expired results are never fetched. Only the repository entry keyed by ResultId is
			// removed.
			await DeleteAsync();

			// Deleting reports Success, the same result as a completed download.
			return ExecutionResult.Success;
		}

		using (Logger.NewScope(scope => { ILogScopeExtensions.SearchResultReference(scope, _reference); }))
		{
			await DownloadAsync(cancellationToken);
		}

		return ExecutionResult.Success;
	}

	private async Task DownloadAsync(CancellationToken cancellationToken)
	{
		// The two leading arguments are null, and the response is fetched by ResultId.
		SearchResponse response = await Client.GetSearchResponseByIdAsync(null, null, ResultId, cancellationToken);

		await _searchService.AddSavedSearchResponseAsync(response, cancellationToken);
	}

	private async Task DeleteAsync()
	{
		await _searchResultReferenceRepository.RemoveAsync(ResultId);
	}
}
