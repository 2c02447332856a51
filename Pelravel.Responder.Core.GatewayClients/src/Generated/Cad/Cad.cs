namespace Pelravel.Responder.Core.GatewayClients.Generated.Cad
{
    #pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
    #pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
    #pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
    #pragma warning disable 1573 // Disable "CS1573: Parameter '...' has no matching param tag in the XML comment for ...
    #pragma warning disable 1591 // Disable "CS1591: Missing XML comment for publicly visible type or member ..."
    #pragma warning disable 8073 // Disable "CS8073: The result of the expression is always 'false' since a value of type 'T' is never equal to 'null' of type 'T?'"
    #pragma warning disable 3016 // Disable "CS3016: Arrays as attribute arguments is not CLS-compliant"
    #pragma warning disable 8603 // Disable "CS8603: Possible null reference return"
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum ResponseType
    {
        [System.Runtime.Serialization.EnumMember(Value = "BookOnResponse")]
        BookOnResponse = 0,
        [System.Runtime.Serialization.EnumMember(Value = "BookOffResponse")]
        BookOffResponse = 1,
        [System.Runtime.Serialization.EnumMember(Value = "IncidentAddComment")]
        IncidentAddComment = 2,
        [System.Runtime.Serialization.EnumMember(Value = "IncidentDispatch")]
        IncidentDispatch = 3,
        [System.Runtime.Serialization.EnumMember(Value = "UnitStatusUpdate")]
        UnitStatusUpdate = 4,
        [System.Runtime.Serialization.EnumMember(Value = "AlertResponse")]
        AlertResponse = 5,
        [System.Runtime.Serialization.EnumMember(Value = "IncidentCreate")]
        IncidentCreate = 6,
        [System.Runtime.Serialization.EnumMember(Value = "IncidentUpdate")]
        IncidentUpdate = 7,
        [System.Runtime.Serialization.EnumMember(Value = "IncidentAddReportNumber")]
        IncidentAddReportNumber = 8,
        [System.Runtime.Serialization.EnumMember(Value = "CreateAssociatedIncidents")]
        CreateAssociatedIncidents = 9,
        [System.Runtime.Serialization.EnumMember(Value = "UnitOnDuty")]
        UnitOnDuty = 10,
        [System.Runtime.Serialization.EnumMember(Value = "UnitOffDuty")]
        UnitOffDuty = 11,
        [System.Runtime.Serialization.EnumMember(Value = "RefreshIncident")]
        RefreshIncident = 12,
        [System.Runtime.Serialization.EnumMember(Value = "RefreshUnit")]
        RefreshUnit = 13,
        [System.Runtime.Serialization.EnumMember(Value = "SendEmergencyUnit")]
        SendEmergencyUnit = 14,
        [System.Runtime.Serialization.EnumMember(Value = "CancelEmergencyUnit")]
        CancelEmergencyUnit = 15,
        [System.Runtime.Serialization.EnumMember(Value = "DrFailOverIncident")]
        DrFailOverIncident = 16,
        [System.Runtime.Serialization.EnumMember(Value = "DrFailOverUnit")]
        DrFailOverUnit = 17,
        [System.Runtime.Serialization.EnumMember(Value = "DrFailBackSeqNumReset")]
        DrFailBackSeqNumReset = 18,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum V2PremiseHazardPriorityType
    {
        [System.Runtime.Serialization.EnumMember(Value = "Unset")]
        Unset = 0,
        [System.Runtime.Serialization.EnumMember(Value = "Low")]
        Low = 1,
        [System.Runtime.Serialization.EnumMember(Value = "Medium")]
        Medium = 2,
        [System.Runtime.Serialization.EnumMember(Value = "High")]
        High = 3,
        [System.Runtime.Serialization.EnumMember(Value = "Critical")]
        Critical = 4,
    }

    #pragma warning restore  1591
    #pragma warning restore  1573
    #pragma warning restore  472
    #pragma warning restore  114
    #pragma warning restore  108
    #pragma warning restore 3016
    #pragma warning restore 8603
    #pragma warning restore 8073
}
