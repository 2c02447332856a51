/*
 * Base for workflow actions with a fixed action type. The public Execute opens a form edit and
 * runs the context overload, which by default calls the subclass's form-and-context Execute and
 * reports success; conditional subclasses override that overload to return false when their check
 * fails. The action type also decides how the action is shown to the user.
 */
using Pelravel.Responder.App.Services.Records.Model;
using System;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions;

/// <summary>
/// Base class for workflow actions
/// </summary>
public abstract class BaseWorkflowAction : BaseFormAction, IWorkflowAction
{
    /// <summary>
    /// Performs action execution
    /// </summary>
    /// <param name="form">The form the execution is for</param>
    /// <param name="context">The context</param>
    protected abstract void Execute(IFormInternal form, IFormUpdateContext context);

    /// <summary>
    /// Creates an instance of <see cref="BaseWorkflowAction"/>
    /// </summary>
    /// <param name="actionType">The action type</param>
    protected BaseWorkflowAction(WorkflowActionType actionType)
    {
        ActionType = actionType;
    }

    /// <inheritdoc />
    public WorkflowActionType ActionType { get; }

    /// <summary>
    /// Executes the action
    /// </summary>
    /// <returns>true if the execution succeeded, false otherwise</returns>
    public bool Execute()
    {
        var executed = false;
        // The result stays false unless the callback passed to Form.Edit runs and reports success.
        Form.Edit(context => executed = Execute(context));
        return executed;
    }

    /// <summary>
    /// Gets how the form action should be displayed to the user
    /// </summary>
    /// <param name="form">The form</param>
    /// <returns>A <see cref="FormActionDisplayType"/> value</returns>
    public virtual FormActionDisplayType GetDisplayType(IForm form)
    {
        // Unlisted action types throw ArgumentOutOfRangeException, so a new WorkflowActionType
        // needs an entry here or an override; for example Cancel and Recall show in the overflow,
        // Restore and Reprint as secondary, and the rest as primary.
        return ActionType switch
        {
            WorkflowActionType.Cancel => FormActionDisplayType.Overflow,
            WorkflowActionType.Recall => FormActionDisplayType.Overflow,
            WorkflowActionType.Restore => FormActionDisplayType.Secondary,
            WorkflowActionType.Reprint => FormActionDisplayType.Secondary,
            WorkflowActionType.Issue => FormActionDisplayType.Primary,
            WorkflowActionType.Complete => FormActionDisplayType.Primary,
            WorkflowActionType.Share => FormActionDisplayType.Primary,
            WorkflowActionType.Submit => FormActionDisplayType.Primary,
            _ => throw new ArgumentOutOfRangeException(),
        };
    }

    /// <inheritdoc />
    protected virtual bool Execute(IFormUpdateContext context)
    {
        // Always reports success; only overrides such as the conditional base can report false.
        Execute(Form, context);
        return true;
    }
}
