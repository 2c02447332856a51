/*
 * A workflow form action tagged with its type. Execute runs the action and returns a bool result.
 */
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Model.Workflow;

public interface IWorkflowAction : IFormAction
{
    WorkflowActionType ActionType { get; }
    bool Execute();
}

public enum WorkflowActionType
{
    Cancel,
    Restore,
    Issue,
    Complete,
    Share,
    Reprint
}
