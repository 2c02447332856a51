/*
 * Helpers that move between search pages. Each one packs its arguments into NavigationParameters
 * under string keys, then navigates inside the region named by info.RegionName, so every step of a
 * search stays in the region where it started. The keys are plain strings, so any view model that
 * reads them has to use the same spelling. The last helper opens a dialog instead of using a
 * region.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResult;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Search.Navigation;

public static class NavigationExtensions
{
    /// <summary>
    /// Prepares the search input form and navigates to the search page.
    /// </summary>
    /// <param name="navigationService">The calling view model instance</param>
    /// <param name="info">Contains information on the search</param>
    public static Task NavigateSearchHome(this INavigationService navigationService, SearchInfo info)
    {
        // Only the SearchInfo is passed, and the target is resolved through the
        // IEntityQueryWithHistoryViewModel interface rather than a concrete class.
        var parameters = new NavigationParameters
        {
            { "SearchInfo", info },
        };

        return navigationService.NavigateAsync<IEntityQueryWithHistoryViewModel>(info.RegionName, parameters);
    }

    /// <summary>
    /// Navigates to the Search results page.
    /// </summary>
    /// <param name="navigationService">The calling view model instance</param>
    /// <param name="info">Contains information on the search</param>
    /// <param name="search">The current search</param>
    public static Task NavigateSearchResultsAsync(
        this INavigationService navigationService,
        SearchInfo info,
        ISearch search)
    {
        var parameters = new NavigationParameters
        {
            { "Search", search },
            { "SearchInfo", info },
        };

        // The ISearch is passed as is, so the results page works on the caller's own search
        // object.
        return navigationService.NavigateAsync<SearchViewModel>(info.RegionName, parameters);
    }

    /// <summary>
    /// Navigates to the Search result page.
    /// </summary>
    /// <param name="navigationService">The calling view model instance</param>
    /// <param name="info">Contains information on the search</param>
    /// <param name="searchResult">RMS response</param>
    public static Task NavigateSearchResultAsync(
        this INavigationService navigationService,
        SearchInfo info,
        ISearchResult searchResult)
    {
        // IsRms true marks this route. NavigateCqResultAsync opens the same
        // CompoundSearchResultViewModel with IsRms false, a SearchResponse in place of a
        // SearchResult, and an optional model.
        var parameters = new NavigationParameters
        {
            { "SearchResult", searchResult },
            { "SearchInfo", info },
            { "IsRms", true },
        };

        return navigationService.NavigateAsync<CompoundSearchResultViewModel>(info.RegionName, parameters);
    }

    /// <summary>
    /// Navigates to the Search result page.
    /// </summary>
    /// <param name="navigationService">The calling view model instance</param>
    /// <param name="info">Contains information on the search</param>
    /// <param name="searchResponse">CQ response</param>
    /// <param name="model">Nullable object - the result view model to use</param>
    public static Task NavigateCqResultAsync(
        this INavigationService navigationService,
        SearchInfo info,
        ISearchResponse searchResponse,
        object? model = null)
    {
        // SearchResultModel is always added, even when model is null, so the key is always present
        // and may hold null. IsRms false tells the result page that the SearchResponse key is
        // filled and the SearchResult key is absent.
        var parameters = new NavigationParameters
        {
            { "SearchResponse", searchResponse },
            { "SearchInfo", info },
            { "SearchResultModel", model },
            { "IsRms", false },
        };

        return navigationService.NavigateAsync<CompoundSearchResultViewModel>(info.RegionName, parameters);
    }

    /// <summary>
    /// Shows the state link authentication dialog form.
    /// </summary>
    /// <param name="context">UI context</param>
    /// <param name="authForm"><see cref="IStateLinkAuthenticationForm"/></param>
    public static void ShowAuthenticateStateLinkForm(this IUiContext context, IStateLinkAuthenticationForm authForm)
    {
        // The form travels under the "Form" key.
        var parameters = new NavigationParameters
        {
            { "Form", authForm },
        };

        // Show returns nothing, so this helper is synchronous and the caller cannot wait for the
        // dialog to close.
        context.DialogService.Show<StateLinkAuthenticationDialogViewModel>(parameters);
    }
}
