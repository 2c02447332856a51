/*
 * Describes what a form can do on the client, how it appears on the timeline, and how it relates
 * to incidents, submission and issuing. The three enums declared here carry no EnumMember strings,
 * and each starts at None, its default value.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info.Incident;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;

public enum ReadOnlyViewType {
    None,
    CallForService,
    Completed,
}

public enum TimelineViewType {
    None,
    CallForService,
    Standard,
}

/// <summary>
/// This is not Header.Workflow.Issue.IssueType: this file imports only the Submit namespace, so
/// IFormInfo.IssueType resolves to this enum.
/// </summary>
public enum IssueType {
    None,
    PrintedTicket,
    VictimReceipt,
}

public interface IFormInfo {
    string CcRmsName { get; }
    IFormIncidentInfo IncidentInfo { get; }
    bool IsCompletableOnClient { get; }
    bool IsSubmittableOnClient { get; }
    ISubmitSpec SubmitSpec { get; }
    bool IsRecordsForm { get; }
    bool IsReadOnly { get; }
    bool IsCreatableOnTimeline { get; }
    bool IsVisibleOnTimeline { get; }
    bool IsRichTextPresent { get; }
    bool CanCancel { get; }
    CompletenessStage BlockedStagesForIncompleteEntitySearch { get; }
    bool ShowAcknowledgedTimestamp { get; }
    ReadOnlyViewType ReadOnlyViewType { get; }
    TimelineViewType TimelineViewType { get; }
    IssueType IssueType { get; }
    bool UploadToCcRms { get; }
}
