/*
 * Bundles the dialog that hosts the navigation with that dialog's close command.
 * NavigationDialogViewModel stores one under the key "NavigationDialogInfo" in the forwarded
 * parameters, so the target view model can close its host.
 */
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.NavigationDialog
{
	/// <summary>
	/// Defines specific information about the NavigationDialog used to host the NavigationMaster
	/// </summary>
	public struct NavigationDialogInfo
	{
		/// <summary>
		/// Creates a new instance of <see cref="NavigationDialogInfo"/>
		/// </summary>
		/// <param name="dialog">The <see cref="IDialog"/> that hosts the NavigationMaster</param>
		public NavigationDialogInfo(IDialog dialog)
		{
			Dialog = dialog;
			// The dialog's command is read once, here. A null dialog throws a
			// NullReferenceException, and a default struct leaves both properties null.
			CloseCommand = dialog.CloseCommand;
		}

		/// <summary>
		/// Gets the <see cref="IDialog"/> that hosts the NavigationMaster
		/// </summary>
		public IDialog Dialog { get; }

		/// <summary>
		/// Gets the <see cref="ICommand"/> that calls the Close method on the <see cref="IDialog"/>
		/// </summary>
		public ICommand CloseCommand { get; }
	}
}
