/*
 * Contract for a settable navigation bar position that announces each update with the new value.
 */
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.Core.Preferences.ViewModels.NavBar;

public interface INavigationBarPositionViewModel
{
	event EventHandler<NavBarPosition> NavBarPositionUpdated;
	NavBarPosition Position { get; set; }
}
