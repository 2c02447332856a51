/*
 * A sign-out participant that reports a SignOutState, raises StateChanged, receives start and stop
 * notices, and carries an integer Order.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Sync
{
    public interface ISignOutAware : IDestructible
    {
        event EventHandler StateChanged;

        SignOutState State { get; }

        int Order { get; }

        void NotifyStopSignOut();

        void NotifyStartSignOut();

    }
}
