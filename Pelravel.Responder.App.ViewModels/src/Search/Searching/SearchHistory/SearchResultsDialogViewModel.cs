/*
 * Shows the results of one past search in a large dialog with a detail bar, by feeding that search
 * into the injected SearchViewModel. On navigation it expects a SearchHistoryItemViewModel under
 * the "Search" parameter. If one is present, it builds a non-entity SearchInfo for the region,
 * gives it to both itself and SearchViewModel, and replays the stored search model.
 */
using Pelravel.Responder.App.ViewModels.Search.Searching.Base;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory
{
    public class SearchResultsDialogViewModel : BaseNavigationSearchContextAware, ISearchResultsDialog
    {
        public SearchResultsDialogViewModel(
            ILogger<SearchResultsDialogViewModel> logger,
            IUiContext uiContext,
            SearchViewModel searchViewModel) : base(logger, uiContext)
        {
            SearchViewModel = searchViewModel;
        }

        public SearchViewModel SearchViewModel { get; }

        public override DialogType DialogType => DialogType.FullSize;

        public override bool HasDetailBar => true;

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            var search = p.Get<SearchHistoryItemViewModel>("Search");
            if (search is not null)
            {
                Info = SearchInfo.WithoutEntitySearch(region.Name, true, true);
                // Info is assigned before UpdateSearch so that the replayed search runs under the
                // dialog's context.
                SearchViewModel.Info = Info;
                SearchViewModel.UpdateSearch(search.Model);
            }
            else
            {
                // Without a search item there is nothing to show, so the dialog closes straight
                // after being navigated to.
                Close();
            }
        }
    }
}
