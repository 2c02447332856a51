/*
 * Publish/subscribe contract keyed by the reference-type message T, where Unsubscribe takes the
 * same handler delegate given to Subscribe.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Messaging
{
    public interface IMessenger
    {
        void Subscribe<T>(Action<T> action) where T : class;

        void Unsubscribe<T>(Action<T> action) where T : class;

        void Publish<T>(T message) where T : class;
    }
}
