/*
 * Key for passing a dialog tag in navigation parameters; the key text is "DialogTag".
 */
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

public static class CommonDialogParameters
{
    public const string Tag = "DialogTag";
}
