/*
 * Hosts the search home page, pairing a search input with the search history. On navigation it
 * runs the base handling first and then hands the search context to the history and the input. On
 * teardown it destroys itself before both children. Both children are injected and exposed
 * unchanged for binding.
 */
using Pelravel.Responder.App.ViewModels.Search.Searching.Base;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching;

public class SearchHomeViewModel(
    ILogger<SearchHomeViewModel> logger,
    IUiContext uiContext,
    ISearchInputViewModel searchInputViewModel,
    SearchHistoryViewModel searchHistoryViewModel)
    : BaseNavigationSearchContextAware(logger, uiContext), IEntityQueryWithHistoryViewModel, IWizardItemViewModel
{
    public ISearchInputViewModel SearchInput { get; } = searchInputViewModel;
    public SearchHistoryViewModel SearchHistory { get; } = searchHistoryViewModel;

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // Info comes from the base class and is read only after base.OnNavigatedTo has run above.
        SearchHistory.SetContext(Info);
        SearchInput.SetContext(Info);
    }

    public override void Destroy()
    {
        base.Destroy();
        SearchInput?.Destroy();
        SearchHistory?.Destroy();
    }
}
