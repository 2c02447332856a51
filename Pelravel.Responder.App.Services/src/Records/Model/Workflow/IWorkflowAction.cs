/*
 * Names the workflow transitions a form can offer and defines the action contract: a type, a
 * display type chosen for each form, and an Execute method that returns a bool.
 */
using Pelravel.Responder.App.Services.Records.Model.FormAction;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow;

public enum WorkflowActionType
{
    Cancel,
    Restore,
    Recall,
    Issue,
    Complete,
    Share,
    Reprint,
    Submit,
}

public interface IWorkflowAction : IFormAction
{
    WorkflowActionType ActionType { get; }

    FormActionDisplayType GetDisplayType(IForm form);
    bool Execute();
}
