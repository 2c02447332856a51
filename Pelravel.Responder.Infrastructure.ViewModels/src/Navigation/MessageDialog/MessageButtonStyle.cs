/*
 * Button styles are numbered from 1, so default(MessageButtonStyle) is 0 and matches no member.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
public enum MessageButtonStyle
{
    Action = 1,
    Secondary = 2,
    Primary = 3
}
