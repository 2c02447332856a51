/*
 * Auto action that, while its state is current, waits for a form edit that meets its condition and
 * then runs once.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions
{
    public abstract class BaseTriggerOnEditAutoExecuteWorkflowAction : BaseAutoExecWorkflowAction
    {
        protected abstract bool CanExecute(IFormUpdateContext context);

        protected abstract void Execute(IFormUpdateContext context);
        
        public override void OnStateEnter(IFormUpdateContext context)
        {
            base.OnStateEnter(context);
            Form.InternalFormEdited += OnFormEditChanged;
        }

        public override void OnStateLeave(IFormUpdateContext context)
        {
            base.OnStateLeave(context);
            Form.InternalFormEdited -= OnFormEditChanged;
        }

        private void OnFormEditChanged(IFormUpdateContext context)
        {
            if (CanExecute(context))
            {
                // Unsubscribing before Execute means it runs at most once per stay in the state,
                // and an edit made inside Execute does not trigger it again; re-entering the state
                // subscribes anew.
                Form.InternalFormEdited -= OnFormEditChanged;
                Execute(context);
            }
        }
    }
}
