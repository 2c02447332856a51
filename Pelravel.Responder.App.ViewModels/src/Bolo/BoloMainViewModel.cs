/*
 * Hosts the outer Bolo screen, which owns a retaining region named BoloRegion and shows the home
 * list in it on first arrival. Later navigations leave whatever view the region already holds.
 * Destroy removes the region by the same name, so both name strings must match.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Bolo
{
    public class BoloMainViewModel : BaseNavigationViewModel
    {
        public BoloMainViewModel(
            ILogger<BoloMainViewModel> logger,
            IUiContext uiContext) : base(logger, uiContext)
        {
            MainRegion = uiContext.NavigationService.RegionCollection.AddRetainingRegionByName("BoloRegion");
        }

        public IMultiRegion MainRegion { get; }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            // Navigates only when the region is empty, so coming back to this screen does not
            // reset the region to the home list.
            if (MainRegion.Current == null)
            {
                MainRegion.Navigate<BoloHomeViewModel>();
            }
        }

        public override void Destroy()
        {
            _uiContext.NavigationService.RegionCollection.RemoveRegionByName("BoloRegion");
        }
    }
}
