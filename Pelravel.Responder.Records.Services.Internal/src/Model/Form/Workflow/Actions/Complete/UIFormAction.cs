/*
 * Base for actions shown in the user interface. It carries the action type fixed at construction,
 * so callers can tell which UI action it is.
 */
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.Complete
{
    public class UIFormAction : BaseFormAction, IUIFormAction
    {
        #region Constructors

        public UIFormAction(UIActionType actionType)
        {
            ActionType = actionType;
        }

        #endregion

        public UIActionType ActionType { get; }
    }
}
