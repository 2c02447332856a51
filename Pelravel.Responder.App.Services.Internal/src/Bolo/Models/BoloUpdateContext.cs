/*
 * Update context for Bolo models. Both FireEvent overloads invoke the given handler with this
 * context as its first argument, and a null handler is skipped.
 */
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Models;

public class BoloUpdateContext : BaseUpdateContext<IBoloUpdateContext>, IBoloUpdateContext
{
    public override void FireEvent(InternalUpdateEvent<IBoloUpdateContext> eventHandler)
    {
        eventHandler?.Invoke(this);
    }

    public override void FireEvent<TEventArgs>(InternalUpdateEvent<IBoloUpdateContext, TEventArgs> eventHandler, TEventArgs value)
    {
        eventHandler?.Invoke(this, value);
    }
}
