/*
 * Sign-out progress states; Pending is 0 and therefore the default.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Sync;

public enum SignOutState
{
    Pending,
    InProgress,
    Complete,
    Error
}
