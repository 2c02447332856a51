/*
 * Carries the texts and callbacks for the sign-out dialog and opens it through the dialog service.
 * The options are passed as a navigation parameter together with a starting action of None and a
 * fixed dialog tag. A default-constructed options value leaves every string and callback null
 * despite their non-nullable types, so each member needs to be set by init.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Sync;

public interface ISignOutDialog : IDialog
{
}

public struct SignOutDialogOptions
{
    public string Title { get; init; }

    public string ButtonLabel { get; init; }

    public string SigningOutLabel { get; init; }

    public string SkipInProgressItemsLabel { get; init; }

    public Action EndOperation { get; init; }

    public string ExitWithoutSignOutLabel { get; init; }

    public Action ExitWithoutSignOutOperation { get; init; }
}

public static class SignOutNavigationExtensions
{
    /// <summary>
    /// Sent under the same "DialogTag" key that wizard steps read into Tag; because it is constant,
    /// every sign-out dialog shown this way carries the same tag.
    /// </summary>
    private const string SignOutDialogTag = "SignOutAwareDialogService_SignOutDialog";

    public static void ShowSignOutDialog(this IUiContext uiContext, SignOutDialogOptions options) =>
        uiContext.DialogService.Show<ISignOutDialog>(new NavigationParameters
        {
            ["Options"] = options,
            ["Action"] = SignOutDialogAction.None,
            ["DialogTag"] = SignOutDialogTag
        });
}
