/*
 * Key, equal to its own name, for passing sign-out dialog options.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Sync
{
    public static class SignOutDialogParameters
    {
        public const string Options = nameof(Options);
    }
}
