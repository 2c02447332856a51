/*
 * Status bar item that exposes the injected comms state through CommsState; since that view model
 * is a singleton, every instance of this item shares one state object.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Comms;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.StatusBarItems
{
	public class ConnectionStatusBarItem : StatusBarItemViewModel
	{
		public ConnectionStatusBarItem(ILogger<ConnectionStatusBarItem> logger, ICommsStateViewModel commsStateViewModel) : base(100, StatusBarPosition.Right, logger, true)
		{
			CommsState = commsStateViewModel;
		}

		public ICommsStateViewModel CommsState { get; }
	}
}
