/*
 * Keys for passing a message dialog's icon, title, content and buttons; nameof makes each value
 * its own name, so renaming a constant changes the key.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;

public static class MessageDialogParameters
{
    public const string MessageDialogIcon = nameof(MessageDialogIcon);
    public const string MessageDialogTitle = nameof(MessageDialogTitle);
    public const string MessageDialogContent = nameof(MessageDialogContent);
    public const string MessageDialogButtons = nameof(MessageDialogButtons);
}
