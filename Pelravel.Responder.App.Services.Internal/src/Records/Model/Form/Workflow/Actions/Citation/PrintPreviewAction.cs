/*
 * Standard-icon UI action, also marked as a dev-tools form action, that is executable only when
 * the form has print. It adds no execute logic of its own.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Complete;
using Pelravel.Responder.App.Services.Records.Model.FormAction;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Citation
{
  public class PrintPreviewAction : UIFormAction, IDevToolsFormAction
  {
    public PrintPreviewAction()
      : base( UIActionType.PrintPreview )
    {
    }

    public override bool CanExecute()
    {
      return Form.HasPrint;
    }
  }
}
