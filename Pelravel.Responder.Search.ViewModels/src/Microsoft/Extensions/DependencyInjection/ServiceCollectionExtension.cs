/*
 * Registers the search module's view models with the dependency container.
 * AddSearchViewModelComponents is the single public entry point: it first calls the two private
 * helpers for factories and input forms, then registers screens, result and response views, entity
 * search flows, the menu item and sign-out handling. Nearly every registration is transient, so
 * each resolution yields a fresh instance. Only the response view model factory and the entity
 * search card factory are singletons.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Pelravel.Responder.Search.ViewModels.Messages;
using Pelravel.Responder.Search.ViewModels.MenuItems;
using Pelravel.Responder.Search.ViewModels.Notifications;
using Pelravel.Responder.Search.ViewModels.Searching;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;
using Pelravel.Responder.Search.ViewModels.Searching.Fields;
using Pelravel.Responder.Search.ViewModels.Searching.SearchInput;
using Pelravel.Responder.Search.ViewModels.Searching.SearchHistory;
using Pelravel.Responder.Search.ViewModels.Searching.SearchResult;
using Pelravel.Responder.Search.ViewModels.Searching.SearchResults;
using Pelravel.Responder.Search.ViewModels.Searching.SearchResults.Responses;
using Pelravel.Responder.Search.ViewModels.Searching.SearchResults.SearchDatabase;
using Pelravel.Responder.Search.ViewModels.SignOut;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension 
{
    /// <summary>
    /// The two generic IViewModelFactory registrations are keyed by view model type and input type,
    /// the second input being a search paired with its context. The two search-specific factories
    /// are singletons, so one instance is shared by every consumer for the container's lifetime.
    /// </summary>
    private static IServiceCollection AddViewModelFactories(this IServiceCollection services)
    {
        services.AddTransient<IViewModelFactory<BaseReadonlyFieldViewModel, Pelravel.Responder.Core.DataModel.Services.Form.IField>, ReadonlyFieldViewModelFactory>();
        services.AddTransient<IViewModelFactory<SearchHistoryItemViewModel, (Pelravel.Responder.Search.Services.Models.ISearch, SearchContext)>, SearchHistoryItemViewModelFactory>();
        services.AddSingleton<ISearchResponseViewModelFactory, SearchResponseViewModelFactory>();
        services.AddSingleton<IEntitySearchCardFactoryInternal, EntitySearchCardFactory>();

        return services;
    }

    private static IServiceCollection AddSearchInputViewModels(this IServiceCollection services)
    {
        services.AddTransient<ISearchInputViewModel, SearchInputViewModel>();

        // Six implementations share one interface, so resolving
        // IEnumerable<ISearchInputFormViewModel> yields all of them in this order. Resolving the
        // interface alone returns the last one registered, PropertySearchInputFormViewModel.
        services.AddTransient<ISearchInputFormViewModel, PersonSearchInputFormViewModel>();
        services.AddTransient<ISearchInputFormViewModel, BarcodePersonSearchInputFormViewModel>();
        services.AddTransient<ISearchInputFormViewModel, VehicleSearchInputFormViewModel>();
        services.AddTransient<ISearchInputFormViewModel, BarcodeVehicleSearchInputFormViewModel>();
        services.AddTransient<ISearchInputFormViewModel, OrganizationSearchInputFormViewModel>();
        services.AddTransient<ISearchInputFormViewModel, PropertySearchInputFormViewModel>();

        return services;
    }

	public static IServiceCollection AddSearchViewModelComponents(this IServiceCollection services)
	{
        services.AddViewModelFactories();
        services.AddSearchInputViewModels();

		services.AddTransient<ISearchNotifier, SearchNotifier>();
		// Registered under the concrete class only, so it can be resolved by that class and not
		// through an interface.
		services.AddTransient<SearchMainViewModel>();

		services.AddTransient<SearchViewModel>();
		services.AddTransient<SearchHistoryViewModel>();

		services.AddTransient<SearchResultViewModel>();
		services.AddTransient<CqSearchResultViewModel>();

		services.AddTransient<SearchResultTextResponseViewModel>();
		services.AddTransient<SearchResultSummaryCardViewModel>();

		services.AddTransient<TextResponseViewModel>();
		services.AddTransient<FailureResponseViewModel>();
		services.AddTransient<RmsSearchResponseViewModel>();
		services.AddTransient<CqSearchResponseViewModel>();
		services.AddTransient<ImageResponsesViewModel>();
		services.AddTransient<ImageResponseViewModel>();

		services.AddTransient<SearchDatabaseViewModel>();
		services.AddTransient<SearchDatabaseCollectionViewModel>();

		// NavigateSearchHome navigates by IEntityQueryWithHistoryViewModel, the interface mapped
		// here to SearchHomeViewModel.
		services.AddTransient<IEntityQueryWithHistoryViewModel, SearchHomeViewModel>();
		services.AddTransient<IEntityQueryViewModel, SearchQueryViewModel>();
		services.AddTransient<IEntitySearchResultsViewModel, EntitySearchResultsViewModel>();
		services.AddTransient<IEntitySearchResultRetrievalViewModel, EntitySearchResultRetrievalViewModel>();
		services.AddTransient<IEntityBarcodeScanViewModel, EntityBarcodeScanViewModel>();
		services.AddTransient<IEntityBarcodeScanResultViewModel, EntityBarcodeScanResultViewModel>();
		services.AddTransient<BarcodeDriversLicenseResultViewModel>();
        services.AddTransient<BarcodeVehicleDocumentResultViewModel>();

        services.AddTransient<SearchResponseHighlightViewModel>();

        services.AddTransient<CopyToFormMenuItem>();

        // Registered against the base NavigationMenuItem type, so it is included when all menu
        // items are resolved by that type.
        services.AddTransient<NavigationMenuItem, SearchMenuItemViewModel>();

        services.AddTransient<StateLinkAuthenticationFormViewModel>();
        // Registered as ISignOutAware so it is resolved together with any other sign-out handlers
        // registered under that interface.
        services.AddTransient<ISignOutAware, StateLinkSignOutViewModel>();

		return services;
	}
}
