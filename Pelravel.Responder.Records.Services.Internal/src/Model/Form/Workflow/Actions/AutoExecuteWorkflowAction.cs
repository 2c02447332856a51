/*
 * Runs a delegate automatically when the form is edited while its workflow state is current and
 * the condition delegate passes. Entering the state subscribes to the form's InternalFormEdited
 * event. Leaving the state, or the first edit that passes the check, unsubscribes, so the handler
 * runs the action at most once per state entry.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;

public class AutoExecuteWorkflowAction : BaseAutoExecWorkflowAction
{
    /// <summary>
    /// With no condition given, the check always passes, so the first edit after entering the state
    /// triggers the action.
    /// </summary>
    public AutoExecuteWorkflowAction(Action<IFormUpdateContext, IFormInternal> executeAction) : this(executeAction,
        (_, _) => true)
    {
    }

    public AutoExecuteWorkflowAction(Action<IFormUpdateContext, IFormInternal> executeAction,
        Func<IFormUpdateContext, IFormInternal, bool> canExeFunc) : base(executeAction, canExeFunc)
    {
    }

    /// <inheritdoc />
    public override void OnStateEnter(IFormUpdateContext context)
    {
        base.OnStateEnter(context);
        Form.InternalFormEdited += OnFormEditChanged;
    }

    /// <inheritdoc />
    public override void OnStateLeave(IFormUpdateContext context)
    {
        base.OnStateLeave(context);
        // make sure we are unhooked
        Form.InternalFormEdited -= OnFormEditChanged;
    }

    private void OnFormEditChanged(IFormUpdateContext context)
    {
        if (CanExecute(context))
        {
            // Unhooking before Execute keeps this handler from running again, even if Execute
            // itself edits the form; Execute then re-checks the condition before invoking the
            // action.
            Form.InternalFormEdited -= OnFormEditChanged;
            Execute(context);
        }
    }
}
