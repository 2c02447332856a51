/*
 * Creates submission forms. An offline form needs only whether a comment is required, while an
 * online form needs the current step id and the server's WorkflowControl.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;

public interface ISubmissionFormFactory
{
    ISubmissionForm CreateOfflineForm(bool requiresComment);
    ISubmissionForm CreateOnlineForm(string currentStepId, WorkflowControl workflowControl);
}
