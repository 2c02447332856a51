/*
 * Message dialog contract that adds an icon, an object-typed dynamic title, optional text content
 * and a direct Close.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
public interface IMessageDialog : IDialog
{
    MessageDialogIcon Icon { get; }
    object? DynamicTitle { get; }
    string? Content { get; }
    void Close();
}
