/*
 * Sends messages between parts of the app in process, keyed by the static message type T. One lock
 * guards the per-type handler lists. Publish copies the list under the lock and calls the handlers
 * outside it. A handler can therefore subscribe or unsubscribe without changing the list being
 * walked. Handlers run synchronously on the publishing thread, in subscription order.
 */
#region Using Directives

using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Messaging;

#endregion

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Messaging;

public class Messenger : IMessenger
{
    #region Fields and Autoproperties

    private readonly ILogger<Messenger> _logger;
    private readonly Dictionary<Type, List<MessageSubscription>> _subscriptions;
    private readonly object _lock;

    #endregion

    #region Constructors

    public Messenger(ILogger<Messenger> logger)
    {
        _logger = logger;
        _subscriptions = [];
        _lock = new object();
    }

    #endregion

    #region IMessenger Members

    public void Subscribe<T>(Action<T> action) where T : class
    {
        var type = typeof(T);

        _logger.LogInformation("Subscribing to messages of type {type}", type);

        lock (_lock)
        {
            var subscription = new MessageSubscription<T>(action);

            // Duplicates are allowed: subscribing the same action twice makes it run twice per
            // message.
            if (_subscriptions.ContainsKey(type))
                _subscriptions[type].Add(subscription);
            else
                _subscriptions[type] = new List<MessageSubscription> { subscription };
        }
    }

    public void Unsubscribe<T>(Action<T> action) where T : class
    {
        var type = typeof(T);

        _logger.LogInformation("Unsubscribing to messages of type {type}", type);

        lock (_lock)
        {
            if (_subscriptions.ContainsKey(type))
            {
                // Removes only the first match, so each Subscribe needs its own Unsubscribe.
                var subscription = _subscriptions[type].FirstOrDefault(x => x.IsActionEqual(action));
                if (subscription != null) _subscriptions[type].Remove(subscription);
            }
        }
    }

    public void Publish<T>(T message) where T : class
    {
        List<MessageSubscription>? subscriptions = null;
        // The static type decides delivery: Publish<Base>(derived) reaches Base subscribers only.
        var type = typeof(T);

        _logger.LogInformation("Publishing messages for type {type}", type);

        lock (_lock)
        {
            if (_subscriptions.ContainsKey(type)) subscriptions = _subscriptions[typeof(T)].ToList();
        }

        // A throwing handler stops the remaining handlers and the exception reaches the publisher.
        subscriptions?.ForEach(x => x.Execute(message));
    }

    public bool HasSubscriptions<T>()
    {
        var hasSubscriptions = false;
        var type = typeof(T);

        lock (_lock)
        {
            // A type whose handlers were all removed keeps its empty list, so this returns false.
            if (_subscriptions.ContainsKey(type))
                hasSubscriptions = _subscriptions[type].Any();
        }

        return hasSubscriptions;
    }

    #endregion
}
