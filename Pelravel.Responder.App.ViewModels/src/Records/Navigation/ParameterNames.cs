/*
 * Holds the navigation keys that records screens use to pass forms, notes, media, links and
 * actions. Some key strings differ in case or wording from their constant names, so always pass
 * the constant and never retype the literal.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Navigation;

public static class ParameterNames
{
    public const string Form = "form";
    public const string RootForm = "rootForm";
    public const string FormId = "formId";
    public const string TargetFormInfo = "TargetFormInfo";
    public const string SectionId = "sectionId";
    public const string MediaDialogType = "MediaDialogType";
    public const string MediaDialogMessage = "MediaDialogMessage";
    public const string Note = "Note";
    /// <summary>
    /// The key string is NoteItemId, which receivers see when they read this parameter.
    /// </summary>
    public const string EvidenceItemId = "NoteItemId";
    public const string IsNew = "IsNew";
    public const string IncidentRecord = "IncidentRecord";
    public const string NoteLink = "NoteLink";
    public const string IsPreview = "IsPreview";
    public const string CcRmsName = "ccRmsName";
    public const string Files = "Files";
    public const string Action = "Action";
    public const string VictimReceiptData = "VictimReceiptData";
    /// <summary>
    /// The key string is ClosesOnIssue, which receivers see when they read this parameter.
    /// </summary>
    public const string ShowReissue = "ClosesOnIssue";
    public const string ReadonlyFormConfigOverride = "ReadonlyFormConfigOverride";
    public const string SendPresenceInfo = "SendPresenceInfo";
    public const string SubmitAction = "SubmitAction";
    public const string ContinueAction = "ContinueAction";
    public const string CompleteAction = "CompleteAction";
    public const string RecallAction = "RecallAction";
    public const string ParentRegion = "ParentRegion";
}
