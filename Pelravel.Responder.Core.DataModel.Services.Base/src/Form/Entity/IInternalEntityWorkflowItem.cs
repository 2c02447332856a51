/*
 * Base contract for entity workflow parts: a behaviour on a composite field that reports its state
 * changes with the IFormUpdateContext of the update.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

public interface IInternalEntityWorkflowItem: IBehaviour<IInternalCompositeField>
{
    event InternalUpdateEvent<IFormUpdateContext> InternalStateChanged;
}
