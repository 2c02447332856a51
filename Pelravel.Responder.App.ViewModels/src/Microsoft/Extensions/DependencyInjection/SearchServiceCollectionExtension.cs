/*
 * Adds the search screens, search history, result and response view models, barcode scan views,
 * and the search input forms and wizards to a service collection. AddSearchViewModelComponents
 * first calls two private helpers, one for view model factories and one for search input, then
 * adds its own entries to the same collection and returns it. Almost every entry is transient, so
 * each resolve is a fresh instance. The exceptions are the response and card factories, which live
 * as one instance per root provider.
 */
using Pelravel.Responder.App.ViewModels.Search.MenuItems;
using Pelravel.Responder.App.ViewModels.Search.Notifications;
using Pelravel.Responder.App.ViewModels.Search.Searching;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.App.ViewModels.Search.Searching.Fields;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResult;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.Responses;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.SearchDatabase;
using Pelravel.Responder.App.ViewModels.Search.SignOut;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class SearchServiceCollectionExtension
    {
        /// <summary>
        /// Has to run before the provider is built. A second call would append every entry again:
        /// single resolves stay unchanged, but the enumerable set of search wizards and navigation
        /// menu items would be duplicated.
        /// </summary>
        public static IServiceCollection AddSearchViewModelComponents(this IServiceCollection services)
        {
            services.AddViewModelFactories();
            
            services.AddSearchInputViewModels();

            services.AddTransient<ISearchResultsDialog, SearchResultsDialogViewModel>();

            services.AddTransient<ISearchNotifier, SearchNotifier>();
            services.AddTransient<SearchMainViewModel>();
            services.AddTransient<SearchViewModel>();
            services.AddTransient<SearchHistoryViewModel>();
            services.AddTransient<SearchHistoryItemViewModel>();
            services.AddTransient<SearchHistoryIncidentFolderViewModel>();
            // The history caches are transient, so each consumer that resolves SearchHistoryCache
            // gets its own instance from the container.
            services.AddTransient<SearchHistoryCache>();
            services.AddTransient<SearchHistoryCacheGrouped>();

            services.AddTransient<SearchResultViewModel>();
            services.AddTransient<CompoundSearchResultViewModel>();
            services.AddTransient<SearchResultTextResponseViewModel>();

            services.AddTransient<SearchResultSummaryCardViewModel>();
            services.AddTransient<TextResponseViewModel>();
            services.AddTransient<AssociatedRecordsResponseViewModel>();
            services.AddTransient<FailureResponseViewModel>();
            services.AddTransient<RmsSearchResponseViewModel>();
            services.AddTransient<CqSearchResponseViewModel>();
            services.AddTransient<ImageResponsesViewModel>();
            services.AddTransient<ImageResponseViewModel>();
            services.AddTransient<SearchDatabaseViewModel>();
            services.AddTransient<SearchDatabaseCollectionViewModel>();

            // The entity search steps are registered by interface. For example, a consumer asking
            // for IEntityBarcodeScanViewModel is handed a new EntityBarcodeScanViewModel.
            services.AddTransient<IEntityQueryWithHistoryViewModel, SearchHomeViewModel>();
            services.AddTransient<IEntityQueryViewModel, SearchQueryViewModel>();
            services.AddTransient<IEntitySearchResultsViewModel, EntitySearchResultsViewModel>();
            services.AddTransient<IEntitySearchResultRetrievalViewModel, EntitySearchResultRetrievalViewModel>();
            services.AddTransient<IEntityBarcodeScanViewModel, EntityBarcodeScanViewModel>();
            services.AddTransient<IEntityBarcodeScanResultViewModel, EntityBarcodeScanResultViewModel>();
            services.AddTransient<IEntitySearchHistoryViewModel, EntitySearchHistoryViewModel>();

            // ViewModels with no other base
            services.AddTransient<BarcodeDriversLicenseResultViewModel>();
            services.AddTransient<BarcodeVehicleDocumentResultViewModel>();
            services.AddTransient<SearchResponseHighlightViewModel>();
            services.AddTransient<CopyToFormMenuItem>();

            // Registered under the NavigationMenuItem base type. When the records components are
            // added to the same collection, an enumerable resolve of that type returns this item
            // together with the workspace navigation item.
            services.AddTransient<NavigationMenuItem, SearchMenuItemViewModel>();

            // Various Search Functions
            services.AddTransient<StateLinkAuthenticationDialogViewModel>();
            services.AddTransient<StateLinkAuthenticationFormViewModel>();
            services.AddTransient<ISignOutAware, StateLinkSignOutViewModel>();

            return services;
        }

        private static IServiceCollection AddViewModelFactories(this IServiceCollection services)
        {
            // VM Factory for readonly fields
            services.AddTransient<IViewModelFactory<BaseReadonlyFieldViewModel, IField>, ReadonlyFieldViewModelFactory>();

            // Singletons
            services.AddSingleton<ISearchResponseViewModelFactory, SearchResponseViewModelFactory>();
            services.AddSingleton<IEntitySearchCardFactoryInternal, EntitySearchCardFactory>();

            return services;
        }

        private static IServiceCollection AddSearchInputViewModels(this IServiceCollection services)
        {
            // Search Input
            services.AddTransient<ISearchInputViewModel, SearchInputViewModel>();
            services.AddTransient<PersonSearchInputFormViewModel>();
            services.AddTransient<BarcodePersonSearchInputFormViewModel>();
            services.AddTransient<VehicleSearchInputFormViewModel>();
            services.AddTransient<BarcodeVehicleSearchInputFormViewModel>();
            services.AddTransient<OrganizationSearchInputFormViewModel>();
            services.AddTransient<PropertySearchInputFormViewModel>();


            // Wizards
            services.AddTransient<ISearchInputFormWizardViewModel, PersonSearchInputFormWizardViewModel>();
            services.AddTransient<ISearchInputFormWizardViewModel, BarcodePersonSearchInputFormWizardViewModel>();
            services.AddTransient<ISearchInputFormWizardViewModel, VehicleSearchInputWizardFormViewModel>();
            services.AddTransient<ISearchInputFormWizardViewModel, BarcodeVehicleSearchInputFormWizardViewModel>();
            services.AddTransient<ISearchInputFormWizardViewModel, OrganizationSearchInputFormWizardViewModel>();
            services.AddTransient<ISearchInputFormWizardViewModel, PropertySearchInputFormWizardViewModel>();

            return services;
        }

    }
}
