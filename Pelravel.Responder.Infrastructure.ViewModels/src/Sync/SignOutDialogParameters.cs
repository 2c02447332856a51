/*
 * Sign-out dialog parameter keys; their texts "Options" and "Action" equal the constant names.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Sync;
public static class SignOutDialogParameters
{
    public const string Options = "Options";
    public const string Action = "Action";
}
