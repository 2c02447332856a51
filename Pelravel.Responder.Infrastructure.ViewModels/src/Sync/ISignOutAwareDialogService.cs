/*
 * Both methods return void, so callers get no outcome from either dialog.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Sync
{
    public interface ISignOutAwareDialogService
    {
        void ShowSignOutDialog(SignOutDialogOptions options);
		void ShowAuthenticateMessageDialog(SignOutDialogOptions options);
    }
}
