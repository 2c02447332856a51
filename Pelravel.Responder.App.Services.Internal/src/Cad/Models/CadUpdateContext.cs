/*
 * Supplies the CAD update context used by root entities: a BaseUpdateContext whose event firing
 * invokes internal update handlers with this context as the argument. A null handler is ignored,
 * so events with no subscribers need no check by callers.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

/// <summary>
/// Context that can be used to apply updates and fire events after the update has completed in a managed way.
/// </summary>
public class CadUpdateContext : BaseUpdateContext<ICadUpdateContext>, ICadUpdateContext
{
    /// <inheritdoc />
    public override void FireEvent(InternalUpdateEvent<ICadUpdateContext>? eventHandler)
    {
        eventHandler?.Invoke(this);
    }

    /// <inheritdoc />
    public override void FireEvent<TEventArgs>(InternalUpdateEvent<ICadUpdateContext, TEventArgs>? eventHandler,
        TEventArgs value)
    {
        eventHandler?.Invoke(this, value);
    }
}
