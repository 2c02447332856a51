/*
 * Extends IDestructible so callers can register an Action to run on destruction.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport
{
    public interface IDestroyPublisher : IDestructible
    {
        void ListenForDestroy(Action listener);
    }
}
