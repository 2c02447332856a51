/*
 * Runs an action only when its condition holds, checking the condition both when asked and again
 * at execution.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions
{
    public abstract class BaseConditionalWorkflowAction : BaseWorkflowAction
    {
        protected abstract bool CanExecute(IFormInternal form, IFormUpdateContext context);
        protected BaseConditionalWorkflowAction(WorkflowActionType actionType) : base(actionType)
        {
        }

        public override bool CanExecute()
        {
            var canExecute = false;
            // The condition needs an update context, so it is evaluated inside Form.Update and its
            // result is carried out through the captured variable.
            Form.Update(context => canExecute = CanExecute(Form, context));
            return canExecute;
        }

        protected override bool Execute(IFormUpdateContext context)
        {
            var form = Form;
            // The condition is rechecked within the executing update, so one that no longer holds
            // returns false without running the action.
            if (CanExecute(form, context))
            {
                Execute(form, context);
                return true;
            }
            return false;
        }
    }
}
