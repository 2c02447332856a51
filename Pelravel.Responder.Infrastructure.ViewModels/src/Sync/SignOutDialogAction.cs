/*
 * Sign-out dialog action values; None is 0 and therefore the default.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Sync;

public enum SignOutDialogAction
{
    None,
    Skip
}
