namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Messaging;

using System;

/// <summary>
///   Represents a callback and the handling of its subscription and messages
/// </summary>
public abstract class MessageSubscription {
  /// <summary>
  ///   Executes the callback functionality of the subscription
  /// </summary>
  /// <param name="message">The message to publish</param>
  public abstract void Execute(object message);

  /// <summary>
  ///   Determines if the actions provided are the same
  /// </summary>
  /// <param name="action">The action to test equality with</param>
  /// <returns><c>True</c> if they are the same, <c>False</c> otherwise</returns>
  public abstract bool IsActionEqual(object action);
}

/// <summary>
///   Fully encapsulates an action and its execution
/// </summary>
/// <param name="action">The action to invoke</param>
/// <typeparam name="T">The type of message to pass</typeparam>
public class MessageSubscription<T>(
  Action<T> action
) : MessageSubscription
  where T : class {
  private readonly Action<T> _action = action;

  /// <inheritdoc  />
  public override void Execute(object message) =>
    _action((T)message);

  /// <inheritdoc  />
  public override bool IsActionEqual(object action) =>
    IsActionEqual(action as Action<T>);

  private bool IsActionEqual(Action<T>? action) =>
    action != null && Equals(action, _action);
}
