/*
 * Hosts the search home screen, pairing a search input with a search history panel. When navigated
 * to, it runs the base navigation handling and then hands the current search context to the
 * history and to the input. On destruction it destroys its base state first and then both
 * children.
 */
using System.Reactive.Disposables;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Search.ViewModels.Searching.Base;
using Pelravel.Responder.Search.ViewModels.Searching.SearchHistory;
using Pelravel.Responder.Search.ViewModels.Searching.SearchInput;

namespace Pelravel.Responder.Search.ViewModels.Searching
{
    public class SearchHomeViewModel : BaseNavigationSearchContextAware, IEntityQueryWithHistoryViewModel, IWizardItemViewModel
    {
        public SearchHomeViewModel(
            IUiContext uiContext,
            ISearchInputViewModel searchInputViewModel,
            SearchHistoryViewModel searchHistoryViewModel) : base(uiContext)
        {
            SearchInput = searchInputViewModel;
            SearchHistory = searchHistoryViewModel;
        }

        public ISearchInputViewModel SearchInput { get; }
        public SearchHistoryViewModel SearchHistory { get; }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            
            // Both children receive Context only after the base handling has run for this
            // navigation.
            SearchHistory.SetContext(Context);
            SearchInput.SetContext(Context);
        }

        public override void Destroy()
        {
            base.Destroy();
            // The null-conditional calls let Destroy carry on even if a child is null.
            SearchInput?.Destroy();
            SearchHistory?.Destroy();
        }
    }
}
