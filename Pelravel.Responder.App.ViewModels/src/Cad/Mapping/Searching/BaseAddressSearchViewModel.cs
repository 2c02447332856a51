/*
 * Common base for the address-search pages. OnNavigatedTo takes the map context from the
 * "MapContext" navigation parameter; OnNavigatedBack is a hook for subclasses when the region comes
 * back to their page. Subclasses supply a title. The shared close command closes
 * all tab details.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;

namespace Pelravel.Responder.App.ViewModels.Cad.Mapping.Searching
{
    public abstract class BaseAddressSearchViewModel : BaseNavigationViewModel, IRetainingNavigationAware
    {
        /// <summary>
        /// Null until OnNavigatedTo runs, so subclasses call base.OnNavigatedTo before they use it.
        /// </summary>
        protected IMapContext MapContext;

        private LoggingActionCommand _closeCommand;

        protected BaseAddressSearchViewModel(ILogger<BaseNavigationViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
        {
        }

        public abstract string Title { get; }

        /// <inheritdoc/>
        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            MapContext = p.Get<IMapContext>("MapContext");
        }

        /// <summary>
        /// The retaining region calls this when the page above this one is closed.
        /// </summary>
        public virtual void OnNavigatedBack(IRegion region)
        {
        }

        /// <summary>
        /// Created on first read and logged under the AddressSearchClose user action.
        /// </summary>
        public LoggingActionCommand CloseCommand => _closeCommand ??= new LoggingActionCommand(_logger, UserAction.AddressSearchClose, Close);

        public void Close()
        {
            // Requests that every tab detail close, unlike the root's Close, which targets only
            // its own tab.
            _uiContext.Messenger.Publish(CloseTabDetailMessage.CloseAll());
        }
    }
}
