/*
 * Describes a form's workflow: its current state, the optional sent status from the records
 * gateway and the available user actions. WorkflowStateChanged signals when to re-read them. It is
 * IDisposable, so its owner must dispose it.
 */
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow;

public interface IWorkflow : IDisposable
{
    event EventHandler? WorkflowStateChanged;
    IWorkflowState WorkflowState { get; }
    CurrentStateV3SentStatus? SentStatus { get; }
    bool IsReviewWorkflow { get; }

    IReadOnlyList<IFormAction> UserActions { get; }
}
