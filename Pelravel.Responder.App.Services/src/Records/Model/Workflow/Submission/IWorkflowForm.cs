/*
 * Defines an editable form whose content converts to the WorkflowUpdateRequestProperties type that
 * Submit and Recall take.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;

public interface IWorkflowForm : IEditableForm, IRootNode<IField>
{
    WorkflowUpdateRequestProperties ToDto();
}
