/*
 * Works out what the client may do with a form from its workflow spec and incident type. The
 * workflow's concrete type decides completing, submitting, cancelling and issuing. A
 * CompleteWorkflowSpec enables completion, its Submit and Issue parts enable submitting and
 * receipts or tickets, and a ReadOnlyWorkflowSpec turns off creation on the client. Timeline and
 * read-only views also depend on the FormIncidentInfo built from the same inputs. All inputs are
 * captured in the constructor except the sections, which are scanned on each IsRichTextPresent
 * read.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info.Incident;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;

public class FormInfo : IFormInfo
{
    #region Constructors

    public FormInfo(FormSpec formSpec, bool forceReadOnly = false)
    {
        _formSpec = formSpec;
        // With forceReadOnly, a fresh ReadOnlyWorkflowSpec replaces the form's own workflow, so
        // every workflow-based flag turns off and the incident info sees the replaced workflow
        // too.
        _workflowSpec = forceReadOnly
            ? new ReadOnlyWorkflowSpec()
            : formSpec.Workflow;
        _incidentType = formSpec.IncidentType;
        _incidentInfo = new FormIncidentInfo(_workflowSpec, _incidentType);

        UploadToCcRms = formSpec.UploadToCcRms;
        CcRmsName = formSpec.CcRmsName;
    }

    #endregion

    #region Members

    private readonly FormSpec _formSpec;
    private readonly FormIncidentInfo _incidentInfo;
    private readonly IWorkflowSpec _workflowSpec;
    private readonly IncidentType _incidentType;

    #endregion

    #region Properties

    private IWorkflowSpec WorkflowSpec => _workflowSpec;

    private IncidentType IncidentType => _incidentType;
    public string CcRmsName { get; }
    public IFormIncidentInfo IncidentInfo => _incidentInfo;

    public bool IsCompletableOnClient => WorkflowSpec is CompleteWorkflowSpec;

    public bool IsSubmittableOnClient => WorkflowSpec is CompleteWorkflowSpec { Submit: not null };

    public ISubmitSpec? SubmitSpec => (WorkflowSpec as CompleteWorkflowSpec)?.Submit;

    /// <summary>
    /// This is always true, so IsVisibleOnTimeline depends only on whether the incident kind is
    /// LightweightEvidencePlaceholder.
    /// </summary>
    public bool IsRecordsForm => true;

    public bool IsReadOnly => WorkflowSpec is ReadOnlyWorkflowSpec;

    private bool IsCreatableOnlyOnServer => IsReadOnly;

    private bool IsCreatableOnClient => !IsCreatableOnlyOnServer;

    /// <summary>
    /// Example: a ReadOnlyWorkflowSpec makes IsCreatableOnlyOnServer true and IsCreatableOnClient
    /// false, so this is false even when the form is visible on the timeline.
    /// </summary>
    public bool IsCreatableOnTimeline => IsCreatableOnClient && IsVisibleOnTimeline;

    public bool IsVisibleOnTimeline => IsRecordsForm && IncidentInfo.IncidentKind != IncidentKind.LightweightEvidencePlaceholder;

    /// <summary>
    /// Each section is passed as an IFieldSpec and searched recursively for a rich text field.
    /// </summary>
    public bool IsRichTextPresent => _formSpec.Sections.Any(ContainsFieldOfType<IRichTextFieldSpec>);

    public bool CanCancel => IsCompletableOnClient;

    /// <summary>
    /// Only a complete workflow whose Issue is a victim receipt limits the block to the Submit
    /// stage; every other workflow blocks all stages.
    /// </summary>
    public CompletenessStage BlockedStagesForIncompleteEntitySearch =>
        WorkflowSpec is CompleteWorkflowSpec { Issue: IssueVictimReceiptSpec }
            ? CompletenessStage.Submit
            : CompletenessStage.All;

    public bool ShowAcknowledgedTimestamp => IsCompletableOnClient; // There is no need to show acknowledged timestamp if there is no acknowledge option

    public ReadOnlyViewType ReadOnlyViewType =>
        _incidentInfo.IsReadOnlyFullIncidentForm
            ? ReadOnlyViewType.CallForService
            : ReadOnlyViewType.Completed;

    /// <summary>
    /// A form hidden from the timeline gets None; a visible one gets CallForService when the
    /// incident info marks a read-only full incident form, and Standard otherwise.
    /// </summary>
    public TimelineViewType TimelineViewType =>
        IsVisibleOnTimeline
            ? _incidentInfo.IsReadOnlyFullIncidentForm
                ? TimelineViewType.CallForService
                : TimelineViewType.Standard
            : TimelineViewType.None;

    public IssueType IssueType =>
        WorkflowSpec switch
        {
            CompleteWorkflowSpec completeWorkflowSpec => completeWorkflowSpec.Issue switch
            {
                IssueVictimReceiptSpec => IssueType.VictimReceipt,
                IssueTicketSpec => IssueType.PrintedTicket,
                _ => IssueType.None
            },
            _ => IssueType.None
        };

    public bool UploadToCcRms { get; }

    #endregion

    #region Methods

    /// <summary>
    /// The search is depth-first: a spec of type T matches at once, a composite recurses into its
    /// child fields, and any other spec is false, so an empty composite yields false.
    /// </summary>
    private bool ContainsFieldOfType<T>(IFieldSpec spec) where T : IFieldSpec =>
        spec switch
        {
            T => true,
            ICompositeFieldSpec composite => composite.Fields.Any(ContainsFieldOfType<T>),
            _ => false
        };

    private bool Equals(FormInfo other)
    {
        // The form spec itself is not compared. Equality means the same workflow instance and
        // equal incident types, so two forced read-only infos never compare equal, because each
        // holds its own new workflow.
        return ReferenceEquals(_workflowSpec, other.WorkflowSpec) && _incidentType == other.IncidentType;
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((FormInfo)obj);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(_workflowSpec, _incidentType);
    }

    #endregion
}
