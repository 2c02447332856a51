/*
 * Hooks for entering and leaving a workflow state, each of which receives the form update context.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal
{
    public interface IInternalWorkflowStateAware
    {
        void OnStateEnter(IFormUpdateContext context);
        void OnStateLeave(IFormUpdateContext context);
    }
}
