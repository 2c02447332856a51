/*
 * Helpers that drive the single wizard dialog and its region named "WizardDialogRegion". Showing,
 * closing and force-closing go through the dialog service by the dialog's view model type.
 * Navigating to a step shows the dialog first and then navigates the region. Clearing and listing
 * look the region up by name and do nothing, or return nothing, when it is not registered.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.ViewModels.Wizard;

public static class WizardDialogExtensions
{
    public static void ShowWizard(this IDialogService dialogService) => dialogService.Show<WizardDialogViewModel>();

    public static void CloseWizard(this IDialogService dialogService) => dialogService.Close<WizardDialogViewModel>();

    public static void ForceCloseWizard(this IDialogService dialogService) => dialogService.ForceClose<WizardDialogViewModel>();

    public static Task NavigateWizardItemAsync<T>(this IUiContext uiContext, NavigationParameters parameters) where T : IWizardItemViewModel
    {
        // Show is called on every step navigation, including when the wizard is already open.
        ShowWizard(uiContext.DialogService);
        return uiContext.NavigationService.NavigateAsync<T>("WizardDialogRegion", parameters);
    }

    public static void ClearWizard(this IUiContext uiContext)
    {
        if (uiContext.NavigationService.RegionCollection.TryGetRegionByName("WizardDialogRegion", out var region))
        {
            region.ClearRegion();
        }
    }

    public static IEnumerable<IWizardItemViewModel> OpenWizardItems(this IUiContext uiContext)
    {
        if (uiContext.NavigationService.RegionCollection.TryGetRegionByName("WizardDialogRegion", out var region))
        {
            return region.ViewModelsOfType<IWizardItemViewModel>();
        }

        // Returns an empty sequence, not null, when no wizard region is registered.
        return [];
    }
}
