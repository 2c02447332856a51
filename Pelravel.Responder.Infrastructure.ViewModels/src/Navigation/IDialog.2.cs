using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation
{
    public interface IDialog
    {
        /// <summary>
        /// A title to reference this modal
        /// </summary> 
        string Title => string.Empty;

        /// <summary>
        /// Indicates that this is a public facing dialog.
        /// Public facing dialogs can be blocked
        /// </summary>
        bool IsPublicFacing { get; }

        /// <summary>
        /// A tag to add additional context to the dialog
        /// </summary> 
        object? Tag { get; }

        /// <summary>
        /// Checks if the dialog is a navigation target
        /// </summary>
        bool IsNavigationTarget(IDialogRegion region, NavigationParameters p) => false;

        /// <summary>
        /// Allows dialog to control if it can be closed
        /// </summary>
        bool CanClose() => true;

        /// <summary>
        /// Invoked when this dialog is put into a region
        /// </summary>
        void OnShown(IDialogRegion region, NavigationParameters p);

        /// <summary>
        /// Invoked after the animation for this dialog has completed
        /// </summary>
        void OnPostShown(NavigationParameters p);

        /// <summary>
        /// Invoked after this dialog is removed from a region
        /// </summary>
        void OnClosed();
    }
}
