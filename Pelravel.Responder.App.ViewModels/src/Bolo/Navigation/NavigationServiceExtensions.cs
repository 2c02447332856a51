/*
 * Opens the BOLO detail screen and the photo preview in the region named "BoloRegion", passing the
 * alert and, for the preview, an evidence id as navigation parameters. The keys "Bolo" and
 * "EvidenceId" must match the ones the target view models read in OnNavigatedTo.
 */
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.ViewModels.Bolo.Items;
using Pelravel.Responder.App.ViewModels.Bolo.Media;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Bolo.Navigation;

public static class NavigationServiceExtensions
{
    public static async Task NavigateBoloExpandedViewAsync(this INavigationService navigationService, IBolo bolo)
    {
        var p = new NavigationParameters
        {
            ["Bolo"] = bolo
        };

        await navigationService.NavigateAsync<BoloExpandedViewModel>("BoloRegion", p);
    }

    /// <summary>
    /// evidenceId picks the photo that is selected first; an id that matches no image falls back to
    /// the first photo.
    /// </summary>
    public static async Task NavigateBoloMediaPreviewViewAsync(this INavigationService navigationService, IBolo bolo, string evidenceId)
    {
        var p = new NavigationParameters
        {
            ["Bolo"] = bolo,
            ["EvidenceId"] = evidenceId
        };

        await navigationService.NavigateAsync<BoloMediaPreviewViewModel>("BoloRegion", p);
    }
}
