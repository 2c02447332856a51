/*
 * Reprint workflow action that is available whenever the form has print. When run, it starts a
 * print without awaiting it, so completion or failure is not observed here.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Citation
{
  public class ReprintWorkflowAction : BaseWorkflowAction
  {
    public ReprintWorkflowAction()
      : base( WorkflowActionType.Reprint )
    {
    }

    public override bool CanExecute() => Form.HasPrint;

    protected override void Execute( IFormInternal form, IFormUpdateContext context )
    {
      Form.FireAndForgetPrint();
    }
  }
}
