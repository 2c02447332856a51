/*
 * Dialog contract bound to one Region: Show opens dialog type T with or without parameters,
 * ShowMessage builds a message dialog from title, content, buttons, an icon defaulting to None and
 * an optional tag, and Close removes a dialog by instance or by type.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation
{
    public interface IDialogService 
    {
        IDialogRegion Region { get; }

        void Show<T>() where T : IDialog;
        void Show<T>(NavigationParameters navigationParameters) where T : IDialog;

        void ShowMessage(string title, string content, IEnumerable<MessageDialog.MessageDialogButton> buttons, MessageDialog.MessageDialogIcon icon = MessageDialog.MessageDialogIcon.None, object? tag = null);

        void Close<T>(T vm) where T : IDialog;
        void Close<T>() where T : IDialog;

        void TryCloseAll();
    }
}
