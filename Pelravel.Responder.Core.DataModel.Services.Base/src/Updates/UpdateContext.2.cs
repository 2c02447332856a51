/*
 * Concrete context that invokes internal update events right away on the calling thread, passing
 * itself as the context and skipping null handlers.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Updates
{
    public class UpdateContext : BaseUpdateContext<UpdateContext>
    {
        public override void FireEvent(InternalUpdateEvent<UpdateContext>? eventHandler)
        {
            eventHandler?.Invoke(this);
        }

        public override void FireEvent<TEventArgs>(InternalUpdateEvent<UpdateContext, TEventArgs>? eventHandler, TEventArgs value)
        {
            eventHandler?.Invoke(this, value);
        }
    }
}
