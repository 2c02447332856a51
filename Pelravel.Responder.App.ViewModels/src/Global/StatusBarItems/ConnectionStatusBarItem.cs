/*
 * Status bar item placed on the right that exposes the injected comms state view model so the view
 * can bind to the connection state; 20 and true are passed to the base as given.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Comms;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Global.StatusBarItems
{
    public class ConnectionStatusBarItem : StatusBarItemViewModel
    {
        public ConnectionStatusBarItem(ILogger<ConnectionStatusBarItem> logger, IUiContext uiContext, ICommsStateViewModel commsStateViewModel) : base(20, StatusBarPosition.Right, logger, uiContext, true)
        {
            CommsState = commsStateViewModel;
        }

        /// <summary>
        /// Get-only and set once in the constructor, so the item always shows the same comms state
        /// instance.
        /// </summary>
        public ICommsStateViewModel CommsState { get; }
    }
}
