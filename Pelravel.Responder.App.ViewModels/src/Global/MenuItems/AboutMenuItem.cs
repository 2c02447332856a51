/*
 * Opens the About dialog from a main-menu entry: running the command enters a user-action scope,
 * logs the click, then asks the UI context's dialog service to show the dialog.
 */
using Microsoft.Extensions.Logging;

using Pelravel.Responder.App.ViewModels.Global.Dialogs.About;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Global.MenuItems
{
	/// <summary>
	/// A View model for the "about" menu in the main application menu.
	/// </summary>
	public class AboutMenuItem : MainMenuItemViewModel
	{
		/// <summary>
		/// The label is read from resources once, here, using the resource culture in effect at
		/// construction.
		/// </summary>
		public AboutMenuItem(ILogger<AboutMenuItem> logger, IUiContext uiContext)
			: base(logger, uiContext, Resources.App_AboutMenuItem, false, false)
		{
		}

		/// <inheritdoc/>
		public override void ExecuteCommand()
		{
			ShowAboutDialog();
		}

		#region AboutDialog

		private void ShowAboutDialog()
		{
			using (BeginUserActionScope(UserAction.AboutButtonClicked))
			{
				_logger.LogInformation("User pressed about button");
				// With no dialog service, nothing is shown and no error is raised; the log entry
				// is still written.
				_uiContext.DialogService?.Show<AboutDialogViewModel>();
			}
		}

		#endregion AboutDialog
	}
}
