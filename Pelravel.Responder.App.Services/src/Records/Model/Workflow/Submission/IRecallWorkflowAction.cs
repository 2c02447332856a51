/*
 * Defines a server-configured recall action. IsCommentPermitted tells whether a comment may
 * accompany the recall properties.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;

public interface IRecallWorkflowAction : IServerConfiguredWorkflowAction
{
    bool IsCommentPermitted { get; }

    void Recall(WorkflowUpdateRequestProperties properties);
}
