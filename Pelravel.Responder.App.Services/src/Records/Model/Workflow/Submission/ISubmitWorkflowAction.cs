/*
 * Defines a server-configured submit action carrying its agency submit spec.
 * HasWorkflowSubmissionStep tells whether a submission step exists, and Submit takes the
 * properties gathered from a workflow form.
 */
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;

public interface ISubmitWorkflowAction : IServerConfiguredWorkflowAction
{
    bool HasWorkflowSubmissionStep { get; }

    ISubmitSpec SubmitSpec { get; }

    void Submit(WorkflowUpdateRequestProperties properties);
}
