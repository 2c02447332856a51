/*
 * Handles the submit action button. When the action has a workflow submission step, it opens the
 * submission dialog with Submit as the callback; otherwise it uses the base execution.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Workflow.Submission;

public class SubmitWorkflowActionViewModel : WorkflowActionViewModel<ISubmitWorkflowAction> {
    public SubmitWorkflowActionViewModel(ILogger<SubmitWorkflowActionViewModel> logger, IUiContext context)
        : base(logger, context)
    {
    }

    protected override void Execute()
    {
        // A null FormAction counts as having no submission step.
        if (FormAction?.HasWorkflowSubmissionStep == true)
            Context.ShowSubmissionFormDialog(Form, Submit);
        else
            base.Execute();
    }
    
    private void Submit(WorkflowUpdateRequestProperties properties)
    {
        // Exit navigation runs before the submit request is handed to the workflow action.
        DoExitNavigation();
        FormAction.Submit(properties);
    }
}
