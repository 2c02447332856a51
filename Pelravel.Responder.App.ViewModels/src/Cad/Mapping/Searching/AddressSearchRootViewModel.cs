/*
 * Hosts the address-search flow as a tab detail. The constructor adds a retaining region named
 * "CadAddressSearchRegion", and Initialize stores the map context and navigates to the search
 * page. Close only publishes a request to close this tab, and the real teardown happens when
 * OnDetailsClosed calls Destroy. Teardown can either remove just the region or also end any active
 * route.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;

namespace Pelravel.Responder.App.ViewModels.Cad.Mapping.Searching
{
    public class AddressSearchRootViewModel : BaseLoggingViewModel, IParameterizedViewModel<IMapContext>, ITabDetail, IDestructible
    {
        private IMapContext _mapContext;

        private LoggingActionCommand _closeCommand;

        public AddressSearchRootViewModel(ILogger<AddressSearchRootViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
        {
            // The same region name is removed in DestroyViewWithoutEndingRoute, so the two strings
            // must stay identical.
            Region = uiContext.NavigationService.RegionCollection.AddRetainingRegionByName("CadAddressSearchRegion");
        }

        public IMultiRegion Region { get; }

        public LoggingActionCommand CloseCommand => _closeCommand ??= new LoggingActionCommand(_logger, UserAction.AddressSearchClose, Close);

        public void Initialize(IMapContext mapContext)
        {
            _mapContext = mapContext;
            // The map context is passed on through navigation; the search pages read it from the
            // "MapContext" parameter.
            _uiContext.NavigationService.NavigateAddressSearch(mapContext);
        }

        public void Close()
        {
            // Nothing is torn down here; that waits until OnDetailsClosed is called.
            _uiContext.Messenger.Publish(CloseTabDetailMessage.CloseTab(this));
        }

        public void OnDetailsClosed()
        {
            Destroy();
        }

        public void DestroyViewWithoutEndingRoute()
        {
            _uiContext.NavigationService.RegionCollection.RemoveRegionByName("CadAddressSearchRegion");
        }

        /// <summary>
        /// When endRoute is false, only the region is removed, so directions already on the map
        /// stay active.
        /// </summary>
        public void Destroy(bool endRoute)
        {
            if (endRoute)
            {
                Destroy();
            }
            else
            {
                DestroyViewWithoutEndingRoute();
            }
        }

        public void Destroy()
        {
            DestroyViewWithoutEndingRoute();
            // If Initialize never ran, _mapContext is null and no route is ended.
            _mapContext?.Controller.RoutingController.EndRoute();
        }
    }
}
