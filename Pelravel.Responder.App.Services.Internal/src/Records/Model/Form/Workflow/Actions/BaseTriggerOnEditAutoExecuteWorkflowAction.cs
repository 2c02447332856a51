/*
 * Runs an action once, on the first form edit for which its condition holds, while the form is in
 * the action's state. Entering the state subscribes to InternalFormEdited, and each edit checks
 * CanExecute; on the first success the handler unsubscribes before executing, so the action runs
 * at most once per state entry. Leaving the state unsubscribes, which has no effect if the handler
 * was already removed.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions;

/// <summary>
/// Base class for workflow actions that must be executed on load and following the first edit.
/// </summary>
/// <remarks>
/// This is generally used as the initial form load could be asynchronous, or after the first edit of a draft.
/// The action configuration from <see cref="FormHeaderWorkflow.Actions"/> will have
/// <see cref="FormHeaderWorkflowSaveInstruction.InitializeOnAnySaveAfterLoad"/> set to true.
/// To avoid actions that are not run from a form edit, the action will first subscribe to the edited event, and then remove
/// its subscription when the first valid edit occurs.
/// </remarks>
public abstract class BaseTriggerOnEditAutoExecuteWorkflowAction : BaseAutoExecWorkflowAction
{
    /// <summary>
    /// Whether the action should currently execute
    /// </summary>
    /// <param name="context">The context</param>
    protected abstract bool CanExecute(IFormUpdateContext context);

    /// <summary>
    /// Executes the action
    /// </summary>
    /// <param name="context">The context</param>
    protected abstract void Execute(IFormUpdateContext context);

    /// <inheritdoc />
    public override void OnStateEnter(IFormUpdateContext context)
    {
        base.OnStateEnter(context);
        // Subscribing only on state entry means edits made while the form is in other states never
        // trigger the action.
        Form.InternalFormEdited += OnFormEditChanged;
    }

    /// <inheritdoc />
    public override void OnStateLeave(IFormUpdateContext context)
    {
        base.OnStateLeave(context);
        Form.InternalFormEdited -= OnFormEditChanged;
    }

    private void OnFormEditChanged(IFormUpdateContext context)
    {
        if (CanExecute(context))
        {
            // Removing the handler before Execute means an edit raised by Execute itself cannot
            // start a second run.
            Form.InternalFormEdited -= OnFormEditChanged;
            Execute(context);
        }
    }
}
