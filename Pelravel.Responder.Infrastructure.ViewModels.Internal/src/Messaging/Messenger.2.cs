/*
 * Publishes messages to callbacks kept in per-type lists. The lists are keyed by the exact static
 * type T, so publishing a derived type does not reach subscribers of its base type. Every
 * dictionary and list access happens under one lock. Publish copies the list under the lock and
 * runs callbacks outside it, so a callback can subscribe or unsubscribe without altering the list
 * being walked.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Messaging;

using System;
using System.Collections.Generic;
using System.Linq;

using Pelravel.Responder.Infrastructure.ViewModels.Messaging;

using Microsoft.Extensions.Logging;

/// <summary>
///   The default implementation of <see cref="IMessenger"/>
/// </summary>
/// <param name="logger">The injected logger</param>
public class Messenger(
  ILogger<Messenger> logger
) : IMessenger {
  private readonly ILogger<Messenger> _logger = logger;
  private readonly Dictionary<Type, List<MessageSubscription>> _subscriptions = new();
  private readonly object _lock = new();

  /// <inheritdoc />
  public void Subscribe<T>(Action<T> action) where T : class {
    var messageType = typeof(T);
    _logger.LogInformation("Subscribing to messages of type {type}", messageType);
    lock (_lock) {
      var subscription = new MessageSubscription<T>(action);
      if (_subscriptions.ContainsKey(messageType)) {
        // Subscribing the same action twice adds two entries, so it runs twice per publish.
        _subscriptions[messageType].Add(subscription);
      }
      else {
        _subscriptions[messageType] = [subscription];
      }
    }
  }

  /// <inheritdoc />
  public void Unsubscribe<T>(Action<T> action) where T : class {
    var messageType = typeof(T);
    _logger.LogInformation("Unsubscribing to messages of type {type}", messageType);
    lock (_lock) {
      if (_subscriptions.ContainsKey(messageType)) {
        // Matching uses delegate equality, meaning the same target and method. Only the first
        // match is removed, so a twice-subscribed action needs two Unsubscribe calls.
        var subscription = _subscriptions[messageType].FirstOrDefault(
          x => x.IsActionEqual(action)
        );

        if (subscription is not null) {
          _subscriptions[messageType].Remove(subscription);
        }
      }
    }
  }

  /// <inheritdoc />
  public void Publish<T>(T message) where T : class {
    List<MessageSubscription>? callbacks = null;
    var messageType = typeof(T);
    _logger.LogInformation("Publishing messages for type {type}", messageType);
    lock (_lock) {
      if (_subscriptions.ContainsKey(messageType)) {
        callbacks = _subscriptions[typeof(T)].ToList();
      }
    }

    // A handler that throws stops the remaining handlers for this publish.
    callbacks?.ForEach(x => x.Execute(message));
  }

  /// <inheritdoc />
  public bool HasSubscriptions<T>() {
    var hasSubscriptions = false;
    var messageType = typeof(T);
    lock (_lock) {
      if (_subscriptions.ContainsKey(messageType)) {
        // Any() covers lists emptied by Unsubscribe, whose keys stay in the dictionary.
        hasSubscriptions = _subscriptions[messageType].Any();
      }
    }

    return hasSubscriptions;
  }
}
