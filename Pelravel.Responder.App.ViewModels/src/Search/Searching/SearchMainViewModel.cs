/*
 * Sets up the search area's navigation region and fills it with the search home page. The
 * constructor registers a retaining region named SearchRegion, and navigation shows the home page
 * only while that region is empty. Teardown removes the region and destroys the notifier.
 */
using Pelravel.Responder.App.ViewModels.Search.Navigation;
using Pelravel.Responder.App.ViewModels.Search.Notifications;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching;

public class SearchMainViewModel : BaseNavigationViewModel
{
    private readonly INavigationService _navigationService;
    private readonly ISearchNotifier _searchNotifier;

    public IMultiRegion MainRegion { get; }


    public SearchMainViewModel(
        ILogger<SearchMainViewModel> logger,
        IUiContext uiContext,
        INavigationService navigationService,
        ISearchNotifier searchNotifier)
        : base(logger, uiContext)
    {
        _navigationService = navigationService;
        _searchNotifier = searchNotifier;

        // The same region name is used for navigation and removal below, so all three must stay in
        // step.
        MainRegion = navigationService.RegionCollection.AddRetainingRegionByName("SearchRegion");
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        // Returning to this page when the region already holds content keeps that content instead
        // of starting again at the home page.
        if (MainRegion.Current == null)
        {
            _navigationService.NavigateSearchHome(SearchInfo.WithoutEntitySearch("SearchRegion", false, true, true));
        }
    }

    public override void Destroy()
    {
        _navigationService.RegionCollection.RemoveRegionByName("SearchRegion");
        _searchNotifier.Destroy();
    }
}
