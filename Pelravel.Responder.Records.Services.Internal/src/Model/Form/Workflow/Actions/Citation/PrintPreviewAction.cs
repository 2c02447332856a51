/*
 * Offers print preview only when the form has a print template; without one the action is
 * unavailable.
 */
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.Complete;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.Citation
{
    public class PrintPreviewAction : UIFormAction
    {
        #region Constructors

        public PrintPreviewAction()
            : base(UIActionType.PrintPreview) { }

        #endregion

        #region Overrides

        public override bool CanExecute()
        {
            // Checked on every call, so a template set later makes the action available.
            return Form.PrintTemplate != null;
        }

        #endregion
    }
}
