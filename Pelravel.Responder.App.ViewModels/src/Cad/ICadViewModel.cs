/*
 * The CAD area: its banners and the region its screens are shown in.
 */
using Pelravel.Responder.App.ViewModels.Cad.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Cad;

public interface ICadViewModel
{
    IOfflineBannerViewModel OfflineBanner { get; }
    ICadDisconnectedBannerViewModel DisconnectedBanner { get; }
    IMultiRegion MainRegion { get; }
}
