/*
 * Shares a newly created incident report through the ShareWithCan action. While its workflow state
 * is active, it listens for changes in the form's completeness and re-raises its own state change,
 * so listeners re-check whether it can run. Leaving the state removes that handler. The action can
 * run whenever the form is not blocked.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.IncidentRecord
{
    public class ShareIrCreateAction : BaseConditionalWorkflowAction
    {
        #region Constructors

        public ShareIrCreateAction()
            : base(WorkflowActionType.ShareWithCan) { }

        #endregion

        #region Overrides

        public override void OnStateEnter(IFormUpdateContext context)
        {
            base.OnStateEnter(context);

            Form.CompleteStatusChanged += FormOnCompleteStatusChanged;
        }

        public override void OnStateLeave(IFormUpdateContext context)
        {
            base.OnStateLeave(context);

            Form.CompleteStatusChanged -= FormOnCompleteStatusChanged;
        }

        private void FormOnCompleteStatusChanged(object sender, EventArgs e)
        {
            RaiseStateChanged();
        }

        protected override bool CanExecute(IFormInternal form, IFormUpdateContext context)
        {
            // Completeness itself is not checked here; the completeness event only prompts a
            // re-query of this condition.
            return !form.IsBlocked;
        }

        protected override void Execute(IFormInternal form, IFormUpdateContext context)
        {
            form.InternalFormMetaData.UpdateFormState(ClientFormState.Created, RecentStatusChangeHistoryAction.Created, context);
            // The state is set to Created before the transient state ends, so the form leaves its
            // transient state already marked as created.
            form.EndTransientState();
        }

        #endregion
    }
}
