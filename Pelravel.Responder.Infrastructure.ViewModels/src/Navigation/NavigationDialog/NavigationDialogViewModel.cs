/*
 * A dialog view model whose only job is to become a navigation host. When shown, it registers a
 * navigation-dialog region under the requested name and starts the deferred navigation into that
 * region. When destroyed, it removes the region again, so a later NavigateInDialog with the same
 * name opens a fresh dialog instead of finding the stale region.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.NavigationDialog
{
	/// <summary>
	/// The ViewModel for hosting a NavigationDialog.
	/// </summary>
    public class NavigationDialogViewModel : BaseDialogViewModel, IDestructible
    {
		/// <summary>
		/// Creates an instance of the <see cref="NavigationDialogViewModel"/>
		/// </summary>
		/// <param name="logger">The Logger object for the application</param>
		/// <param name="uiContext">The <see cref="IUiContext"/> to use</param>
		public NavigationDialogViewModel(ILogger<NavigationDialogViewModel> logger, 
			IUiContext uiContext)
		   : base(logger, uiContext)
		{
		}

		/// <summary>
		/// Property to store region for auto removal from region collection when dialog is closed without user
		/// navigating away to another view.
		/// </summary>
		public IRegion Region { get; private set; }

		///<inheritdoc/>
		public override bool IsNavigationTarget(NavigationParameters p)
		{
			// Always declines, so an open instance is never picked to handle another navigation
			// request.
			return false;
		}

		///<inheritdoc/>
		public override async void OnShown(NavigationParameters p)
		{
			base.OnShown(p);

			// If the key is missing, Get returns null and the next line throws a
			// NullReferenceException.
			var navigationDialogParameter = p.Get<NavigationDialogParameter>("NavigationDialogParameter");
			// Added before navigation starts so that the target view model receives it in its
			// parameters.
			navigationDialogParameter.NavigationParameters["NavigationDialogInfo"] = new NavigationDialogInfo(this);

			// Registration has to come first, because ExecuteNavigationAsync looks the region up
			// by name.
			Region = _uiContext.NavigationService.RegionCollection.AddNavigationDialogRegion(navigationDialogParameter.RegionName, this);

			// The returned task is awaited asynchronously, so OnShown returns before the navigation has
			// finished and a failure surfaces on the UI context.
			await navigationDialogParameter.ExecuteNavigationAsync();
		}

		/// <summary>
		/// Cleanup region on closing of dialog.
		/// </summary>
		public void Destroy()
		{
			// If OnShown never ran, Region is null and a null name is passed.
			_uiContext.NavigationService.RegionCollection.RemoveRegionByName(Region?.Name);
		}
	}
}
