/*
 * Navigates to view model T in the region with the given name. If that region is already
 * registered, it navigates there directly. Otherwise it opens a NavigationDialogViewModel dialog
 * and hands it a parameter object that runs the same navigation once the dialog has created the
 * region.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.NavigationDialog
{
	/// <summary>
	/// An extension class for navigating in a Dialog
	/// </summary>
    public static class NavigationDialogExtensions
    {
	    /// <summary>
	    /// Method to to navigate within a child window with a given navigation target and parameters
	    /// </summary>
	    /// <param name="uiContext">The <see cref="IUiContext"/> containing the services to use</param>
	    /// <param name="regionName">The <see cref="IRegion.Name"/> of the <see cref="IRegion"/> navigation target</param>
	    /// <param name="navigationParameters">The <see cref="NavigationParameters"/> to use</param>
		public static void NavigateInDialog<T>(this IUiContext uiContext, string regionName, NavigationParameters navigationParameters) 
			where T : IViewModel
		{
			// Finding the region by name means a dialog that is already open is reused rather than
			// a second one being stacked on top.
			if (uiContext.NavigationService.RegionCollection.TryGetRegionByName(regionName, out IRegion region))
			{
				region.Navigate<T>(navigationParameters);
			}
			else
			{
				// The key string has to match the one NavigationDialogViewModel.OnShown reads. The
				// caller's own parameters travel inside the wrapper, not as the dialog's
				// parameters.
				var navigationDialog = new NavigationParameters()
				{
					["NavigationDialogParameter"] = new NavigationDialogParameter<T>(uiContext, regionName, navigationParameters)
				};

				uiContext.DialogService.Show<NavigationDialogViewModel>(navigationDialog);
			}
		}
    }
}
