/*
 * Names the kinds of UI-driven form actions, and ties each UI action to one kind.
 */
namespace Pelravel.Responder.App.Services.Records.Model.FormAction;

public enum UIActionType
{
    Info,
    CopyTo,
    DevTools,
    Duplicate,
    PrintPreview,
    CaptureSignature,
    IssueVictimReceipt,
    ReviewForComplete,
    ReviewForSubmit
}

public interface IUIFormAction : IFormAction
{
    public UIActionType ActionType { get; }
}
