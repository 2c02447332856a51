namespace Pelravel.Responder.Infrastructure.ViewModels.Banners;
public interface IOfflineBannerViewModel
{
    bool IsVisible { get; }
}
