/*
 * The banner shown while the dispatch link is down: whether it shows, and when the link went down.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Banners;

public interface ICadDisconnectedBannerViewModel
{
    bool IsVisible { get; }
    DateTimeOffset? DisconnectedAt { get; }
}
