/*
 * Incident settings for a form: whether it is an incident, its kind, copy roles, labeling, key
 * type and a Priority number. Each enum here starts at None, its default value, and carries no
 * EnumMember strings.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info.Incident;

public enum IncidentKind {
    None,
    LightweightEvidencePlaceholder,
    FullTimelineForm,
}

public enum IncidentLabelType {
    None,
    IncidentRecord,
    CallForService,
}

public enum IncidentKeyType {
    None,
    DocumentId,
    CaseNumber,
}

public interface IFormIncidentInfo {
    bool IsIncident { get; }
    IncidentKind IncidentKind { get; }
    bool IsCopySource { get; }
    bool IsCopySink { get; }
    bool CanHaveReportNumber { get; }
    bool IsCreateableOnIncidentLink { get; }
    bool CanGoToFromCad { get; }
    IncidentLabelType LabelType { get; }
    IncidentKeyType KeyType { get; }
    int Priority { get; }
}
