/*
 * Derives every incident-related flag of a form from two inputs, its workflow spec and its
 * incident type. IncidentKind is worked out first from the type, and IsIncident, IsCopySource,
 * IsCopySink, CanGoToFromCad and KeyType are all read from it. A new IncidentType value therefore
 * needs only a new arm in IncidentKind to reach those flags. LabelType and CanHaveReportNumber use
 * the raw type, while the read-only checks and Priority also test the workflow spec's class.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info.Incident;

public class FormIncidentInfo(IWorkflowSpec workflowSpec, IncidentType incidentType) : IFormIncidentInfo
{
    public bool IsIncident => IncidentKind != IncidentKind.None;

    /// <summary>
    /// Incident and call-for-service forms both become full timeline forms, and an evidence stub
    /// becomes a lightweight placeholder. Any other type gives None, which turns IsIncident off and
    /// makes the form a copy sink.
    /// </summary>
    public IncidentKind IncidentKind =>
        incidentType switch
        {
            IncidentType.IncidentForm => IncidentKind.FullTimelineForm,
            IncidentType.CallForServiceForm => IncidentKind.FullTimelineForm,
            IncidentType.EvidenceStub => IncidentKind.LightweightEvidencePlaceholder,
            _ => IncidentKind.None
        };

    /// <summary>
    /// Uses a type test, so any subclass of ReadOnlyWorkflowSpec also counts as read-only.
    /// </summary>
    internal bool IsReadOnlyFullIncidentForm =>
        IncidentKind == IncidentKind.FullTimelineForm && workflowSpec is ReadOnlyWorkflowSpec;

    public bool IsCopySource => IncidentKind == IncidentKind.FullTimelineForm;

    public bool IsCopySink => IncidentKind == IncidentKind.None;

    /// <summary>
    /// Uses the raw type, not IncidentKind. A stub with a DraftOnlyWorkflowSpec is creatable, but
    /// one with a ReadOnlyWorkflowSpec is not.
    /// </summary>
    public bool IsCreateableOnIncidentLink =>
        incidentType == IncidentType.EvidenceStub
        && workflowSpec is not ReadOnlyWorkflowSpec;

    public bool CanGoToFromCad => IncidentKind == IncidentKind.FullTimelineForm;

    /// <summary>
    /// An evidence stub takes the incident record label rather than one of its own.
    /// </summary>
    public IncidentLabelType LabelType =>
        incidentType switch
        {
            IncidentType.IncidentForm => IncidentLabelType.IncidentRecord,
            IncidentType.CallForServiceForm => IncidentLabelType.CallForService,
            IncidentType.EvidenceStub => IncidentLabelType.IncidentRecord,
            _ => IncidentLabelType.None
        };

    public IncidentKeyType KeyType =>
        IncidentKind switch
        {
            IncidentKind.LightweightEvidencePlaceholder => IncidentKeyType.CaseNumber,
            IncidentKind.FullTimelineForm => IncidentKeyType.DocumentId,
            _ => IncidentKeyType.None
        };

    /// <summary>
    /// Arms are tried top to bottom, so the read-only pairs must stay above the (_, IncidentForm)
    /// arm. A read-only incident form gets 2 and a complete incident form gets 3. A complete
    /// evidence stub falls through to 100, as does any call-for-service form that is not read-only.
    /// </summary>
    public int Priority =>
        (workflowSpec, incidentType) switch
        {
            (ReadOnlyWorkflowSpec, IncidentType.IncidentForm) => 2,
            (ReadOnlyWorkflowSpec, IncidentType.CallForServiceForm) => 1,
            (_, IncidentType.IncidentForm) => 3,
            (DraftOnlyWorkflowSpec, IncidentType.EvidenceStub) => 4,
            (ReadOnlyWorkflowSpec, IncidentType.EvidenceStub) => 5,
            _ => 100
        };

    /// <summary>
    /// True only for incident forms; stubs cannot have one even though they share the incident
    /// record label.
    /// </summary>
    public bool CanHaveReportNumber => incidentType == IncidentType.IncidentForm;
}
