/*
 * A plain form action that carries only its UI action type. It serves as the wrapped action in
 * ReviewMagicModeWorkflowAction and as the base of the copy-to and duplicate actions.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Complete;

public class UIFormAction : BaseFormAction, IInternalUIFormAction, IUIFormAction
{
	public UIActionType ActionType { get; }

	public UIFormAction(UIActionType actionType)
	{
		ActionType = actionType;
	}
}
