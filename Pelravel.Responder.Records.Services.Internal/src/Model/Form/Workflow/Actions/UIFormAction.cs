/*
 * UI form action defined by an action type and a predicate over the form that decides whether it
 * can execute. The predicate defaults to always true. Subclasses use the protected constructors,
 * and other code uses the CreateTyped factories.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;

public class UIFormAction : BaseFormAction, IInternalUIFormAction
{
    private readonly Func<IFormInternal, bool> _canExeFunc;

    protected UIFormAction(UIActionType actionType)
        : this(actionType, _ => true)
    {
    }

    protected UIFormAction(UIActionType actionType, Func<IFormInternal, bool> canExeFunc)
    {
        _canExeFunc = canExeFunc;
        this.ActionType = actionType;
    }

    public UIActionType ActionType { get; }

    protected override bool CanExecute(IFormUpdateContext context)
    {
        // The predicate is evaluated against the current form on every call, so its result can
        // change as the form changes.
        return _canExeFunc(this.Form);
    }

    public static UIFormAction CreateTyped(UIActionType actionType)
    {
        return new UIFormAction(actionType);
    }

    public static UIFormAction CreateTyped(UIActionType actionType, Func<IFormInternal, bool> canExeFunc)
    {
        return new UIFormAction(actionType, canExeFunc);
    }
}
