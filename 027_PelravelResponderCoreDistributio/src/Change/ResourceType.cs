using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Distribution.Change
{
    public enum ResourceType
    {
        UNKNOWN,
        [EnumMember(Value = "DOCUMENT")] DOCUMENT,
        [EnumMember(Value = "SEARCH_RESULT")] SEARCH_RESULT,
        [EnumMember(Value = "SPEC")] SPEC,
        [EnumMember(Value = "PICKLIST")] PICKLIST,
        [EnumMember(Value = "QUERY")] QUERY,
        [EnumMember(Value = "CAD_CURRENT_SESSION")] CAD_CURRENT_SESSION,
        [EnumMember(Value = "CAD_ERROR")] CAD_ERROR,
        [EnumMember(Value = "CAD_INCIDENT_DETAILS")] CAD_INCIDENT_DETAILS,
        [EnumMember(Value = "CAD_FULL_INCIDENT_DETAILS")] CAD_FULL_INCIDENT_DETAILS,
        [EnumMember(Value = "CAD_UNIT_DETAILS")] CAD_UNIT_DETAILS,
        [EnumMember(Value = "CAD_INCIDENT_SUMMARY")] CAD_INCIDENT_SUMMARY,
        [EnumMember(Value = "CAD_UNIT_SUMMARY")] CAD_UNIT_SUMMARY,
        [EnumMember(Value = "CAD_SUCCESS")] CAD_SUCCESS,
        [EnumMember(Value = "ENTRY")] ENTRY,
        [EnumMember(Value = "LOCATION_TRIGGER_POLICY")] LOCATION_TRIGGER_POLICY,
        [EnumMember(Value = "LOCATION_IMMEDIATE_REQUEST")] LOCATION_IMMEDIATE_REQUEST,
        [EnumMember(Value = "NOTE")] NOTE,
        [EnumMember(Value = "QUERYV2")] QUERYV2,
        [EnumMember(Value = "CAD_CONFIGURATION")] CAD_CONFIGURATION,
        [EnumMember(Value = "CAD_STATUS_CHANGE")] CAD_STATUS_CHANGE,
        [EnumMember(Value = "CAD_PREMISE_HAZARDS")] CAD_PREMISE_HAZARDS = 1000,
    }
}
