/*
 * Lists the kinds of resource a change can refer to, matched against ChangeDetails.TypeString
 * through their EnumMember strings. Several member names differ from their wire strings: for
 * example Form is "DOCUMENT" and CadSessionContents is "CAD_STATUS_CHANGE". Look members up by the
 * string, not by the name.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Distribution.Change
{
    public enum ResourceType
    {
        /// <summary>
        /// Value 0, the enum's default, and the only member with no EnumMember string.
        /// </summary>
        Unknown,
        [EnumMember(Value = "DOCUMENT")] Form,
        [EnumMember(Value = "SEARCH_RESULT")] SearchV3Response,
        [EnumMember(Value = "SPEC")] Spec,
        [EnumMember(Value = "PICKLIST")] CodeTable,
        [EnumMember(Value = "QUERY")] Query,
        [EnumMember(Value = "CAD_CURRENT_SESSION")] CurrentCadSession,
        [EnumMember(Value = "CAD_ERROR")] CadError,
        [EnumMember(Value = "CAD_INCIDENT_DETAILS")] CadIncidentDetails,
        [EnumMember(Value = "CAD_FULL_INCIDENT_DETAILS")] CadFullIncidentDetails,
        [EnumMember(Value = "CAD_UNIT_DETAILS")] CadUnitDetails,
        [EnumMember(Value = "CAD_INCIDENT_SUMMARY")] CadIncidentSummary,
        [EnumMember(Value = "CAD_UNIT_SUMMARY")] CadUnitSummary,
        [EnumMember(Value = "CAD_SUCCESS")] CadSuccess,
        [EnumMember(Value = "ENTRY")] Entry,
        [EnumMember(Value = "LOCATION_TRIGGER_POLICY")] Location,
        [EnumMember(Value = "LOCATION_IMMEDIATE_REQUEST")] LocationImmediateRequest,
        [EnumMember(Value = "NOTE")] Note,
        [EnumMember(Value = "QUERYV2")] SearchQuery,
        [EnumMember(Value = "CAD_CONFIGURATION")] CadProvisioning,
        [EnumMember(Value = "CAD_STATUS_CHANGE")] CadSessionContents,
        [EnumMember(Value = "PREFERENCES")] Preferences,
        [EnumMember(Value = "EVIDENCE_DESCRIPTION")] EvidenceDistribution,
        [EnumMember(Value = "CAD_ACTIVE_PLANS")] CadActivePlans,
        /// <summary>
        /// The explicit value makes this member 1000 instead of the number after CadActivePlans.
        /// The members above it keep their implicit numbers, so inserting a member among them
        /// shifts the numbers of every member after it, up to this one.
        /// </summary>
        [EnumMember(Value = "CAD_PREMISE_HAZARDS")] CadPremiseHazards = 1000,
    }
}
