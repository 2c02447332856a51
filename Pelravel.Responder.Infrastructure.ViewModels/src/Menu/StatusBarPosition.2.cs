/*
 * Names the two sides of a status bar where an item can be placed.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Menu
{
	public enum StatusBarPosition 
	{
		Left,
		Right
    }
}
