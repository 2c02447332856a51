/*
 * Internal form of a form's victim receipt workflow: an entity workflow item on a composite field,
 * which the entity workflow activates beside its search.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

public interface IInternalVictimReceiptWorkflow : IVictimReceiptWorkflow, IInternalEntityWorkflowItem
{
}
