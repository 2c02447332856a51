/*
 * Creates Search models in two ways. One builds a not-yet-submitted search from a form already in
 * hand, using the currently available spec synchronously. The other rebuilds a search from a
 * received QueryV2, whose header names the input form, and loads the spec asynchronously. Both
 * paths resolve the search type from the form name, and a failed lookup is logged as a warning and
 * rethrown. The submit service is held behind a Lazy and its Value is read only when a search is
 * created.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Search.Services.Internal.Models;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Factories
{
    public class SearchFactory : ISearchFactory
    {
        private readonly ISpecService _specService;
        private readonly ITimeProvider _timeProvider;
        private readonly ISearchDatabaseFactory _searchDatabaseFactory;
        /// <summary>
        /// Resolved on first use inside a create call, not when this factory is constructed.
        /// </summary>
        private readonly Lazy<ISubmitSearchService> _lazySubmitSearchService;
        private readonly ILogger<SearchFactory> _logger;

        public SearchFactory(ISpecService specService, ITimeProvider timeProvider, 
            ISearchDatabaseFactory searchDatabaseFactory, Lazy<ISubmitSearchService> lazySubmitSearchService,
            ILogger<SearchFactory> logger)
        {
            _specService = specService;
            _timeProvider = timeProvider;
            _searchDatabaseFactory = searchDatabaseFactory;
            _lazySubmitSearchService = lazySubmitSearchService;
            _logger = logger;
        }
        
        public ISearchInternal CreateUnSubmittedSearch(ISearchInputForm searchInputForm)
        {
            var searchType = DetermineSearchType(searchInputForm.Name);
            // The form is already known, so it is wrapped in a Lazy only to match the constructor
            // that takes a deferred form.
            return new Models.Search(searchType, new Lazy<ISearchInputForm>(() => searchInputForm), searchInputForm.Name, _timeProvider, 
                _searchDatabaseFactory, _lazySubmitSearchService.Value);
        }

        public async Task<ISearchInternal> CreateSearchAsync(Lazy<ISearchInputForm> searchInputForm, QueryV2 oneHHQuery,
            CancellationToken cancellationToken = default)
        {
            // The form name comes from the query header rather than from the passed form, which
            // stays unevaluated here.
            var searchInputFormName = oneHHQuery.Content.Header.SearchInputForm;
            var searchType = await DetermineSearchTypeAsync(searchInputFormName, cancellationToken);
            return new Models.Search(oneHHQuery, searchType, searchInputForm, searchInputFormName, _timeProvider, _searchDatabaseFactory, _lazySubmitSearchService.Value);
        }


        private async Task<Core.Configuration.Models.Product.Search.SearchType> DetermineSearchTypeAsync(string searchInputFormName, CancellationToken cancellationToken = default)
        {
            try
            {
                // A null or empty form name skips the spec entirely and yields MultiSourceSearch.
                if (string.IsNullOrEmpty(searchInputFormName))
                {
                    return Core.Configuration.Models.Product.Search.SearchType.MultiSourceSearch;
                }
                var spec = await _specService.GetSpecAsync(cancellationToken);
                return spec.GetSearchTypeFromFormName(searchInputFormName);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Could not find search type for form {searchInputFormName}", searchInputFormName);
                // The bare throw rethrows the original exception with its stack trace after the
                // warning is logged.
                throw;
            }
        }

        /// <summary>
        /// Unlike the async version there is no empty-name shortcut, so every name goes straight to
        /// the spec lookup.
        /// </summary>
        private Core.Configuration.Models.Product.Search.SearchType DetermineSearchType(string searchInputFormName)
        {
            try
            {
                var spec = _specService.AvailableSpec;
                return spec.GetSearchTypeFromFormName(searchInputFormName);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Could not find search type for form {searchInputFormName}", searchInputFormName);
                throw;
            }
        }
    }
}
