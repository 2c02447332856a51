/*
 * Wraps navigation to the search screens. Each method packs its arguments into
 * NavigationParameters under keys from SearchParameterNames, then navigates to a view model type
 * in the region named by the context's RegionName. The search context travels with every call, so
 * each screen can route later navigations to the same region. The last method instead opens the
 * StateLink authentication form as a wizard item through the UI context.
 */
using System.Threading.Tasks;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;
using Pelravel.Responder.Search.ViewModels.Searching.SearchInput;

namespace Pelravel.Responder.Search.ViewModels.Navigation;

public static class NavigationExtensions
{
	public static Task NavigateSearchHome(
		this INavigationService navigationService, 
		SearchContext context)
	{
		// The home screen receives only the context, with no search or result attached.
		var parameters = new NavigationParameters { [SearchParameterNames.SearchContext] = context };

		return navigationService.NavigateAsync<IEntityQueryWithHistoryViewModel>(context.RegionName, parameters);
	}

	public static Task NavigateSearchResultsAsync(this INavigationService navigationService, SearchContext context, ISearch search)
	{
		var parameters = new NavigationParameters
		{
			[SearchParameterNames.Search] = search,
			[SearchParameterNames.SearchContext] = context
		};

		return navigationService.NavigateAsync<Searching.SearchResults.SearchViewModel>(context.RegionName, parameters);
	}

	public static Task NavigateSearchResultAsync(this INavigationService navigationService, SearchContext context, ISearchResult searchResult)
	{
		var parameters = new NavigationParameters
		{
			[SearchParameterNames.SearchResult] = searchResult,
			[SearchParameterNames.SearchContext] = context
		};

		return navigationService.NavigateAsync<Searching.SearchResult.SearchResultViewModel>(context.RegionName, parameters);
	}

	public static Task NavigateCqResultAsync(this INavigationService navigationService, SearchContext context, ISearchResponse searchResponse, object? model = null)
	{
		var parameters = new NavigationParameters
		{
			[SearchParameterNames.SearchResponse] = searchResponse,
			[SearchParameterNames.SearchContext] = context,
			[SearchParameterNames.SearchResultModel] = model
		};

		return navigationService.NavigateAsync<Searching.SearchResult.CqSearchResultViewModel>(context.RegionName, parameters);
	}

	public static Task ShowAuthenticateStateLinkFormAsync(this IUiContext context, IStateLinkAuthenticationForm authForm)
	{
		var parameters = new NavigationParameters
		{
			["Form"] = authForm
		};

		return context.NavigateWizardItemAsync<StateLinkAuthenticationFormViewModel>(parameters);
	}
}
