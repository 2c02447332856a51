/*
 * Builds Search models either from an input form that has not been submitted or from a received
 * QueryV2, choosing the search type from the spec by input form name. The unsubmitted path reads
 * the already available spec synchronously and wraps the existing form in a Lazy. The query path
 * takes the form name from the query header, awaits the spec, and keeps the caller's Lazy form.
 * Both paths pass the shared search context into every Search they create.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;

namespace Pelravel.Responder.App.Services.Internal.Search.Factories;

/// <inheritdoc />
public class SearchFactory : ISearchFactory
{
    private readonly ISearchContextInternal _searchContext;
    private readonly ILogger<SearchFactory> _logger;

    public SearchFactory(ISearchContextInternal searchContext)
    {
        _searchContext = searchContext;
        // The logger is taken from the context's own logger factory rather than being injected
        // separately.
        _logger = _searchContext.LoggerFactory.CreateLogger<SearchFactory>();
    }

    /// <inheritdoc />
    public ISearchInternal CreateUnSubmittedSearch(ISearchInputForm searchInputForm)
    {
        var searchInputFormName = searchInputForm.Name;
        var searchType = DetermineSearchType(searchInputFormName);

        return new Search.Models.Search(searchType, new Lazy<ISearchInputForm>(() => searchInputForm),
            searchInputFormName, _searchContext);
    }

    /// <inheritdoc />
    public async Task<ISearchInternal> CreateSearchAsync(Lazy<ISearchInputForm> searchInputForm, QueryV2 oneHHQuery,
        CancellationToken cancellationToken = default)
    {
        var searchInputFormName = oneHHQuery.Content.Header.SearchInputForm;
        var searchType = await DetermineSearchTypeAsync(searchInputFormName, cancellationToken);

        return new Search.Models.Search(oneHHQuery, searchType, searchInputForm, searchInputFormName, _searchContext);
    }

    private async Task<SearchType> DetermineSearchTypeAsync(string? searchInputFormName, CancellationToken cancellationToken = default)
    {
        try
        {
            // A missing or empty form name means there is no input form, so the search is treated
            // as covering all sources without consulting the spec.
            if (string.IsNullOrEmpty(searchInputFormName))
            {
                return SearchType.SearchResultsAllSources;
            }

            var spec = await _searchContext.SpecService.GetSpecAsync(cancellationToken);
            return spec.GetSearchTypeFromFormName(searchInputFormName);
        }
        catch (Exception e)
        {
            // Failures are logged with the form name and rethrown, so callers still see the
            // original exception.
            _logger.LogWarning(e, "Could not find search type for form {searchInputFormName}", searchInputFormName);
            throw;
        }
    }

    private SearchType DetermineSearchType(string? searchInputFormName)
    {
        try
        {
            // Unlike the async path, there is no shortcut for an empty name here; the name always
            // goes to the spec.
            var spec = _searchContext.SpecService.AvailableSpec;
            return spec.GetSearchTypeFromFormName(searchInputFormName);
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Could not find search type for form {searchInputFormName}", searchInputFormName);
            throw;
        }
    }
}
