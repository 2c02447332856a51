/*
 * Registers the search services: the settings of the "Search" section (the search client's base
 * address and the runners of the saved-result downloads and the state link check), the stores of
 * queries and result references, the factories of searches, forms, responses and results, the
 * collection of searches and the service over it, submission, state link sign-in, the loading of
 * saved searches when a session starts with the download task it queues, and the processors of the
 * queries and responses the server distributes.
 */
using Pelravel.Responder.App.Services.Internal.Search;
using Pelravel.Responder.App.Services.Internal.Search.Context;
using Pelravel.Responder.App.Services.Internal.Search.Distribution;
using Pelravel.Responder.App.Services.Internal.Search.Factories;
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Internal.Search.Repositories;
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Factories;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Microsoft.Extensions.DependencyInjection;

public static class SearchServiceCollectionExtension
{
    public static IServiceCollection AddSearchServiceComponents(this IServiceCollection services)
    {
        services.AddOptions<SearchSettings>().BindConfiguration("Search");
        services.AddBaseAddressConfig<ISearchClient, SearchSettings>(settings => settings.BaseUrl!);

        services.AddSingleton<ISearchRequestRepository, SearchRequestRepository>();
        services.AddSingleton<ISearchResultReferenceRepository, SearchResultReferenceRepository>();

        services.AddSingleton<ISearchContextInternal, SearchContext>();
        services.AddSingleton<ISearchDatabaseFactory, SearchDatabaseFactory>();
        services.AddSingleton<ISearchFactory, SearchFactory>();
        services.AddSingleton<ISearchFormFactory, ISearchFormFactoryInternal, SearchFormFactory>();
        services.AddSingleton<IStateLinkAuthenticationFormFactory, StateLinkAuthenticationFormFactory>();
        services.AddSingleton<ISearchResultSummaryFactory, SearchResultSummaryFactory>();
        services.AddSingleton<IAssociatedRecordFactory, AssociatedRecordFactory>();
        services.AddSingleton<ISearchResponseFactory, SearchResponseFactory>();
        services.AddSingleton<IEntitySearchResultFactory, EntitySearchResultFactory>();

        services.AddSingleton<ISearchCollection, SearchCollection>();
        services.AddSingleton<ISearchService, ISearchServiceInternal, SearchService>();
        services.AddSingletonWithLazy<ISubmitSearchService, SubmitSearchService>();
        services.AddSingleton<IStateLinkAuthenticationService, ISessionAware, StateLinkAuthenticationService>();
        services.AddSingleton<ISessionAware, LoadSavedSearchesService>();
        services.AddTransientWithParameterizedServiceFactory<DownloadSearchResultReferencePendingTask, SearchResultReference>();

        services.AddTransient<IDistributionChangeProcessor, SearchQueryDistributionChangeProcessor>();
        services.AddTransient<IDistributionChangeProcessor, SearchResultDistributionChangeProcessor>();

        return services;
    }
}
