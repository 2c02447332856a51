/*
 * Reprints a citation. The action is available only when the form has a print template, and
 * running it starts a print without waiting for it to finish.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.Citation
{
    public class ReprintWorkflowAction : BaseWorkflowAction
    {
        #region Constructors

        public ReprintWorkflowAction()
            : base(WorkflowActionType.Reprint) { }

        #endregion

        #region Overrides

        public override bool CanExecute()
        {
            return Form.PrintTemplate != null;
        }

        /// <summary>
        /// The print's result and any failure are not observed here, so this workflow step ends
        /// before printing does.
        /// </summary>
        protected override void Execute(IFormInternal form, IFormUpdateContext context)
        {
            // Don't wait for this to complete
            Form.FireAndForgetPrint();
        }

        #endregion
    }
}
