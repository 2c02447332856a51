/*
 * Three visual styles for a message dialog button.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;

public enum MessageButtonStyle
{
    Action,
    Secondary,
    Primary
}
