namespace Pelravel.Responder.Infrastructure.ViewModels.Authentication;

public interface IDisplayDismissibleAuthBanner
{
    bool ShowDismissibleBanner { get; }
}
