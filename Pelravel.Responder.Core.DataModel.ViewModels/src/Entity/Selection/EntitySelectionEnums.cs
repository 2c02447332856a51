/*
 * Lists how entities are chosen (check box, radio button or hidden), how a group's selection is
 * returned, and the severity of an entity prompt.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity.Selection
{
    public enum EntitySelectionMode
    {
        CheckBox,
        RadioButton,
        Hidden
    }

    public enum EntitySelectionGroupMode
    {
        Single,
        /// <summary>
        /// In the selection collection, only Multi makes GetWorkflowDataFromGroup return a list.
        /// Single and MultiGrouped return one data object.
        /// </summary>
        Multi,
        MultiGrouped
    }

    public enum EntityPromptType
    {
        Info,
        Warning,
    }
}
