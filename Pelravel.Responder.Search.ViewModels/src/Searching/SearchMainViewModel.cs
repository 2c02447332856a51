/*
 * Owns the retained region named SearchRegion that hosts the search screens, and fills it with the
 * search home on the first visit. The constructor registers the region. Navigation to the home
 * screen happens only while the region is empty. Destroy removes the region and destroys the
 * search notifier.
 */
using Pelravel.Responder.Core.ViewModels.Timeline.Alerts;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Search.ViewModels.Navigation;
using Pelravel.Responder.Search.ViewModels.Notifications;
using Pelravel.Responder.Search.ViewModels.Searching.Cq;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;
using Pelravel.Responder.Search.ViewModels.Searching.SearchHistory;
using Pelravel.Responder.Search.ViewModels.Searching.SearchInput;

namespace Pelravel.Responder.Search.ViewModels.Searching
{
    public class SearchMainViewModel : ViewModelNavigationBase
    {
        private readonly INavigationService _navigationService;
        private readonly ISearchNotifier _searchNotifier;

        public IMultiRegion MainRegion { get; }

        public SearchMainViewModel(INavigationService navigationService, ISearchNotifier searchNotifier)
        {
            _navigationService = navigationService;
            _searchNotifier = searchNotifier;
            // This literal name must match the one used in OnNavigatedTo and Destroy.
            MainRegion = navigationService.RegionCollection.AddRetainingRegionByName("SearchRegion");
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            // A region that already holds content keeps it, so coming back to this screen does not
            // reset it to the home page.
            if (MainRegion.Current == null)
            {
                _navigationService.NavigateSearchHome(SearchContext.WithoutEntitySearch("SearchRegion"));
            }
        }

        public override void Destroy()
        {
            _navigationService.RegionCollection.RemoveRegionByName("SearchRegion");
            _searchNotifier.Destroy();
        }
    }
}
