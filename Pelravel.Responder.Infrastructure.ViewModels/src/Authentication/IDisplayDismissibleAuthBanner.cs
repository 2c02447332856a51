/*
 * Implemented by view-models that report whether a dismissible authentication banner shows.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Authentication;

public interface IDisplayDismissibleAuthBanner
{
    bool ShowDismissibleBanner { get; }
}
