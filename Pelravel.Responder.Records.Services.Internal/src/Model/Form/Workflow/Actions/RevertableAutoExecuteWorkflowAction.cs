using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;

/// <summary>
/// Special type of auto-execute workflow action that is marked as transient,
/// withholding all state saving, and instead will revert all state sections
/// to its reset state once deactivated.
///
/// Useful when we need an auto-execute action to change a state, but still be
/// able to revert the form back to its original state.
/// </summary>
public class RevertableAutoExecuteWorkflowAction : AutoExecuteWorkflowAction
{
    public RevertableAutoExecuteWorkflowAction(Action<IFormUpdateContext, IFormInternal> executeAction)
        : base(executeAction)
    {
    }

    public RevertableAutoExecuteWorkflowAction(
        Action<IFormUpdateContext, IFormInternal> executeAction, Func<IFormUpdateContext, IFormInternal, bool> canExeFunc
    ) : base(executeAction, canExeFunc)
    {
    }

    public override void Activate(IFormUpdateContext context)
    {
        base.Activate(context);
        Form.ForceTrackingRevertValue();
    }

    public override void Deactivate(IFormUpdateContext context)
    {
        base.Deactivate(context);
        Form.StopForceTrackingRevertValue();
    }

    protected override void Execute(IFormUpdateContext context)
    {
        Form.StartTransientState(true);
        base.Execute(context);
    }
}
