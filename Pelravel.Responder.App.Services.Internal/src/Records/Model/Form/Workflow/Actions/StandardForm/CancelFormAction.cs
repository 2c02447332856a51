/*
 * Cancels a form: executing it moves the form's metadata to ClientFormState.Cancelled and records
 * a Cancel status-change history entry within the edit context opened by the base class, and it
 * is shown in the overflow.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.StandardForm;

public class CancelFormAction : BaseWorkflowAction
{
    public CancelFormAction() : base(WorkflowActionType.Cancel)
    {
    }

    /// <inheritdoc />
    protected override void Execute(IFormInternal form, IFormUpdateContext context)
    {
        form.InternalFormMetaData.UpdateFormState(
            ClientFormState.Cancelled,
            RecentStatusChangeHistoryAction.CANCEL,
            context
        );
    }
}
