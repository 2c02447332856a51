/*
 * Lists the two visual styles a create-menu entry can take.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Menu;

public enum CreateMenuItemStyle
{
    Default,
    SecondaryButton,
}
