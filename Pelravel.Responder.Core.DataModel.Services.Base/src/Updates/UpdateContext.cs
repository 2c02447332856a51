/*
 * A concrete context that invokes internal update events straight away, passing itself as the
 * context, and does nothing when no handler is attached.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Updates;

public class UpdateContext : BaseUpdateContext<UpdateContext>
{
    public override void FireEvent(InternalUpdateEvent<UpdateContext> eventHandler)
    {
        eventHandler?.Invoke(this);
    }

    public override void FireEvent<TEventArgs>(InternalUpdateEvent<UpdateContext, TEventArgs> eventHandler,
        TEventArgs value)
    {
        eventHandler?.Invoke(this, value);
    }
}
