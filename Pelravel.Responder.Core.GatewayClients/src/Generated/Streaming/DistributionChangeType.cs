namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum DistributionChangeType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"DOCUMENT")]
        DOCUMENT = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"SEARCH_RESULT")]
        SEARCH_RESULT = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"SPEC")]
        SPEC = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"PICKLIST")]
        PICKLIST = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"QUERY")]
        QUERY = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"CAD_CURRENT_SESSION")]
        CAD_CURRENT_SESSION = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"CAD_ERROR")]
        CAD_ERROR = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"CAD_INCIDENT_DETAILS")]
        CAD_INCIDENT_DETAILS = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"CAD_FULL_INCIDENT_DETAILS")]
        CAD_FULL_INCIDENT_DETAILS = 8,
        [System.Runtime.Serialization.EnumMember(Value = @"CAD_UNIT_DETAILS")]
        CAD_UNIT_DETAILS = 9,
        [System.Runtime.Serialization.EnumMember(Value = @"CAD_INCIDENT_SUMMARY")]
        CAD_INCIDENT_SUMMARY = 10,
        [System.Runtime.Serialization.EnumMember(Value = @"CAD_UNIT_SUMMARY")]
        CAD_UNIT_SUMMARY = 11,
        [System.Runtime.Serialization.EnumMember(Value = @"CAD_SUCCESS")]
        CAD_SUCCESS = 12,
        [System.Runtime.Serialization.EnumMember(Value = @"LOCATION_TRIGGER_POLICY")]
        LOCATION_TRIGGER_POLICY = 13,
        [System.Runtime.Serialization.EnumMember(Value = @"NOTE")]
        NOTE = 14,
        [System.Runtime.Serialization.EnumMember(Value = @"QUERYV2")]
        QUERYV2 = 15,
        [System.Runtime.Serialization.EnumMember(Value = @"CAD_CONFIGURATION")]
        CAD_CONFIGURATION = 16,
        [System.Runtime.Serialization.EnumMember(Value = @"CAD_STATUS_CHANGE")]
        CAD_STATUS_CHANGE = 17,
    }
}
