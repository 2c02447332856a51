/*
 * Opens the sign-out dialog through the dialog service and passes the options under the "Options"
 * navigation parameter key, where the dialog reads them.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Sync;

public static class SignOutDialogNavigationExtensions
{
    public static void ShowSignOutDialog(this IDialogService dialogService, SignOutDialogOptions options)
    {
        dialogService.Show<ISignOutDialog>(new NavigationParameters{ ["Options"] = options});
    }
}
