/*
 * Exposes the hosting region, an in-dialog flag, and a way to close the navigating dialog.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

public interface INavigationContext
{
    IRegion Region { get; }
    bool IsInDialog { get; }

    void CloseNavigatingDialog();
}
