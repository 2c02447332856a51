/*
 * Separator visibility contract: IsVisible is read-only, so changes go through SetVisible.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Menu;

public interface ISeparatorMenuItemViewModel
{
    bool IsVisible { get; }
    void SetVisible(bool isVisible);
}
