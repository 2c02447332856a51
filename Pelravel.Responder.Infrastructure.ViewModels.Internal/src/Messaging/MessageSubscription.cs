/*
 * Puts a typed handler behind a non-generic base, so handlers for different message types can
 * share one list and be called with an object message.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Messaging;

public abstract class MessageSubscription
{
    public abstract void Execute(object message);
    public abstract bool IsActionEqual(object action);
}

public class MessageSubscription<T> : MessageSubscription where T : class
{
    #region Fields and Autoproperties

    private readonly Action<T> _action;

    #endregion

    #region Constructors

    public MessageSubscription(Action<T> action)
    {
        _action = action;
    }

    #endregion

    #region Subscription Members

    public override void Execute(object message)
    {
        // Throws InvalidCastException when the message is not a T.
        _action((T)message);
    }

    public override bool IsActionEqual(object action)
    {
        return IsActionEqual(action as Action<T>);
    }

    private bool IsActionEqual(Action<T>? action)
    {
        // Delegate equality compares target and method, so the same instance method matches even
        // as a new delegate.
        return action != null && Equals(action, _action);
    }

    #endregion
}
