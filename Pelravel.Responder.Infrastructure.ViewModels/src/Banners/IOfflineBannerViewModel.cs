/*
 * Exposes only whether the offline banner is currently visible.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Banners;

public interface IOfflineBannerViewModel
{
    bool IsVisible { get; }
}
