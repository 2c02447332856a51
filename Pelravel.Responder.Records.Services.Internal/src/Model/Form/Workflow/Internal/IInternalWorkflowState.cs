/*
 * Internal view of a workflow state that adds the read-only collection of form actions belonging
 * to that state.
 */
using System.Collections.Generic;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal
{
    public interface IInternalWorkflowState : IInternalWorkflowStateAware, IWorkflowState
    {
        IReadOnlyCollection<IFormAction> FormActions { get; }
    }
}
