/*
 * An update context for CAD entities that calls internal update events with itself as the context
 * argument, and does nothing when no handler is attached.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.Cad.Services.Internal.Models
{
	public class CadUpdateContext : BaseUpdateContext<ICadUpdateContext>, ICadUpdateContext
	{
		public override void FireEvent(InternalUpdateEvent<ICadUpdateContext>? eventHandler)
		{
			eventHandler?.Invoke(this);
		}

		public override void FireEvent<TEventArgs>(InternalUpdateEvent<ICadUpdateContext, TEventArgs>? eventHandler, TEventArgs value)
		{
			eventHandler?.Invoke(this, value);
		}
	}
}
