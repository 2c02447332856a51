/*
 * Supplies one shared set of answers for forms that are not records forms. Nearly every flag is
 * false and most enum answers are their None value, so nothing can be created, completed,
 * submitted, cancelled or shown on the timeline. The private constructor means the static Instance
 * is the only object, and the nested class gives the same switched-off answers for the incident
 * side.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;

public class NonRecordsFormInfo : IFormInfo
{
    /// <summary>
    /// Built once per object, and since Instance is the only object, there is one incident-info
    /// object in practice.
    /// </summary>
    public Incident.IFormIncidentInfo IncidentInfo { get; } = new NonRecordsFormIncidentInfo();
    private NonRecordsFormInfo() { }

    /// <summary>
    /// The single shared object, which the private constructor leaves as the only way to get one.
    /// </summary>
    public static IFormInfo Instance { get; } = new NonRecordsFormInfo();

    public string? CcRmsName => null;
    public bool IsCompletableOnClient => false;
    public bool IsSubmittableOnClient => false;
    public Header.Workflow.Submit.ISubmitSpec? SubmitSpec => null;
    public bool IsRecordsForm => false;
    public bool IsReadOnly => false;
    public bool IsCreatableOnTimeline => false;
    public bool IsVisibleOnTimeline => false;
    public bool IsRichTextPresent => false;
    public bool CanGoToFromCad => false;
    public bool CanCancel => false;
    /// <summary>
    /// All rather than None, so entity search with incomplete entities is blocked at every
    /// completeness stage for these forms.
    /// </summary>
    public Body.Mode.CompletenessStage BlockedStagesForIncompleteEntitySearch => Body.Mode.CompletenessStage.All;

    public bool ShowAcknowledgedTimestamp => false;

    /// <summary>
    /// Unlike the other enum answers this is not a None value, so readers get Completed.
    /// </summary>
    public ReadOnlyViewType ReadOnlyViewType => ReadOnlyViewType.Completed;

    public TimelineViewType TimelineViewType => TimelineViewType.None;

    public IssueType IssueType => IssueType.None;
    public bool UploadToCcRms => false;

    /// <summary>
    /// Its Priority of 0 is below every value FormIncidentInfo.Priority can return (1 to 5, or
    /// 100).
    /// </summary>
    private class NonRecordsFormIncidentInfo : Incident.IFormIncidentInfo
    {
        public bool IsIncident => false;
        public Incident.IncidentKind IncidentKind => Incident.IncidentKind.None;
        public bool IsCopySource => false;
        public bool IsCopySink => false;
        public bool CanHaveReportNumber => false;
        public bool IsCreateableOnIncidentLink => false;
        public bool CanGoToFromCad => false;
        public Incident.IncidentLabelType LabelType => Incident.IncidentLabelType.None;
        public Incident.IncidentKeyType KeyType => Incident.IncidentKeyType.None;
        public int Priority => 0;
    }
}
