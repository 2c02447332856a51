/*
 * Stages of sign-out: pending, in progress, complete, or ended with Error.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Sync
{
    public enum SignOutState
    {
        Pending,
        InProgress,
        Complete,
        Error
    }
}
