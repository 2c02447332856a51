/*
 * Downloads one saved search result by its result id through the search gateway client and passes
 * it to the internal search service as a saved response. Initialize stores the reference and marks
 * the task pending, and it must run before TryExecuteAsync, because every other member reads the
 * stored reference. An undated or past-due reference cancels the task without a download. A
 * NotFound error deletes the reference from its repository. Any other exception is only logged as
 * a warning, and both failure paths return Failed.
 */
using System.Net;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Search.Services.Internal.Logging;
using Pelravel.Responder.Search.Services.Internal.Models;
using Pelravel.Responder.Search.Services.Internal.Repositories;

namespace Pelravel.Responder.Search.Services.Internal;

public class DownloadSearchResultReferencePendingTask : BasePendingTask, IParameterized<SearchResultReference>
{
    private readonly ILogger<DownloadSearchResultReferencePendingTask>          _logger;
    private readonly ISearchResultReferenceRepository                           _searchResultReferenceRepository;
    private readonly IFactory<Core.GatewayClients.Generated.Search.ISearchClient> _searchClientFactory;
    private readonly ISearchServiceInternal                                     _searchService;

    public DownloadSearchResultReferencePendingTask(
        ILogger<DownloadSearchResultReferencePendingTask>          logger,
        ISearchResultReferenceRepository                           searchResultReferenceRepository,
        IFactory<Core.GatewayClients.Generated.Search.ISearchClient> searchClientFactory,
        ISearchServiceInternal                                     searchService)
    : base(logger)
    {
        _logger = logger;
        _searchResultReferenceRepository = searchResultReferenceRepository;
        _searchClientFactory = searchClientFactory;
        _searchService = searchService;
    }

    /// <summary>
    /// Each access calls the factory's Create, so each download uses the client returned at that
    /// moment.
    /// </summary>
    private Core.GatewayClients.Generated.Search.ISearchClient Client => _searchClientFactory.Create();
    private string ResultId => _reference.ResultId;

    private bool IsResultExpired
    {
        get
        {
            // A reference with no expiry counts as expired, so it is cancelled rather than
            // downloaded.
            if (!_reference.ExpiryDateTime.HasValue) return true;

            // An expiry exactly equal to the current time also counts as expired.
            return _reference.ExpiryDateTime.Value <= DateTimeOffset.Now;
        }
    }

    /// <summary>
    /// Stays null until Initialize runs.
    /// </summary>
    private SearchResultReference _reference = null!;

    public void Initialize(SearchResultReference reference)
    {
        _reference = reference;
        SetPending(true);
    }

    protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
    {
        using var scope = _logger.BeginMethodScope(s => s.SearchResultReference(_reference));

        try
        {
            if (IsResultExpired) return ExecutionResult.Cancelled();

            await DownloadAsync(cancellationToken);

            return ExecutionResult.Succeeded();
        }
        catch (ResponderException ex) when (IsPersistentFailure(ex.StatusCode))
        {
            // The gateway reported the result as not found, so its stored reference is deleted and
            // will not be loaded again by LoadSavedSearchesService.
            await DeleteAsync();

            return ExecutionResult.Failed();
        }
        catch (Exception ex)
        {
            // Other status codes and other exceptions leave the stored reference in place.
            _logger.LogWarning(ex, "Failed to execute");

            return ExecutionResult.Failed();
        }
    }

    private async Task DownloadAsync(CancellationToken cancellationToken)
    {
        // The lookup uses only the result id, and the input and search ids are passed as null.
        var searchResponse = await Client.GetSearchResponseByIdAsync(InputId: null, SearchId: null, ResultId, cancellationToken);

        // AddSavedSearchResponseAsync marks the response as not new and stores no new reference,
        // because this reference already exists.
        await _searchService.AddSavedSearchResponseAsync(searchResponse, cancellationToken);
    }

    private async Task DeleteAsync()
    {
        await _searchResultReferenceRepository.RemoveAsync(ResultId);
    }

    /// <summary>
    /// NotFound is the only status treated as persistent; every other status falls to the general
    /// catch.
    /// </summary>
    private bool IsPersistentFailure(HttpStatusCode statusCode) => statusCode switch
    {
        HttpStatusCode.NotFound => true,
        _ => false
    };
}
