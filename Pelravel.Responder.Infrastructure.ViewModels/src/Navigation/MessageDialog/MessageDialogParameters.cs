/*
 * Navigation-parameter keys for a message dialog's tag, icon, title, content and buttons, matching
 * what ShowMessage accepts; each key's text equals its constant name.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
public static class MessageDialogParameters
{
    public const string DialogTag = "DialogTag";
    public const string MessageDialogIcon = "MessageDialogIcon";
    public const string MessageDialogTitle = "MessageDialogTitle";
    public const string MessageDialogContent = "MessageDialogContent";
    public const string MessageDialogButtons = "MessageDialogButtons";
}
