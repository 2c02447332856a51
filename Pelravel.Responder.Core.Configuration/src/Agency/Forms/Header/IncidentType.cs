/*
 * Incident roles a form can have, each with a fixed JSON string; None is 0 and so is the enum's
 * default value.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

public enum IncidentType {
    [EnumMember(Value = "none")]
    None,
    [EnumMember(Value = "incidentForm")]
    IncidentForm,
    [EnumMember(Value = "callForServiceForm")]
    CallForServiceForm,
    [EnumMember(Value = "evidenceStub")]
    EvidenceStub,
}
