/*
 * Tracks a list of ISignOutAware participants with an overall SignOutState, start and stop
 * notices, StateChanged and Reset.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Sync
{
    public interface ISignOutAwareService
    {
        event EventHandler StateChanged;

        SignOutState State { get; }

        List<ISignOutAware> SignOutAware { get; }

        void NotifyStopSignOut();

        void NotifyStartSignOut();

        void Reset();
    }
}
