/*
 * Helpers that open, close and drive the wizard dialog through the shared "WizardDialogRegion"
 * navigation region. Navigating to a page shows the dialog and then navigates that region to the
 * requested page type. The other helpers clear the region or list the wizard pages in it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Wizard;

public static class WizardDialogExtensions
{
    public static void ShowWizard(this IDialogService dialogService) =>
        dialogService.Show<WizardDialogViewModel>();

    public static void CloseWizard(this IDialogService dialogService) =>
        dialogService.Close<WizardDialogViewModel>();

    public static Task NavigateWizardItemAsync<T>(this IUiContext uiContext, NavigationParameters parameters)
        where T : IWizardItemViewModel
    {
        // WizardDialogViewModel registers the region in its constructor, so the dialog is shown
        // before the navigation.
        ShowWizard(uiContext.DialogService);
        
        return uiContext.NavigationService.NavigateAsync<T>("WizardDialogRegion", parameters);
    }

    public static void ClearWizard(this IUiContext uiContext)
    {
        // The region exists only between WizardDialogViewModel's constructor and Destroy, so both
        // helpers check for it before indexing by name.
        if (uiContext.NavigationService.RegionCollection.ContainsRegionByName("WizardDialogRegion"))
        {
            uiContext.NavigationService.RegionCollection["WizardDialogRegion"].ClearRegion();
        }
    }

    public static IEnumerable<IWizardItemViewModel> OpenWizardItems(this IUiContext uiContext)
    {
        if (uiContext.NavigationService.RegionCollection.ContainsRegionByName("WizardDialogRegion"))
        {
            return uiContext.NavigationService.RegionCollection["WizardDialogRegion"].ViewModelsOfType<IWizardItemViewModel>();
        }

        // Empty when no wizard region is registered.
        return [];
    }
}
