namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum V2PremiseHazardPriorityType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Unset")]
        Unset = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Low")]
        Low = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Medium")]
        Medium = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"High")]
        High = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Critical")]
        Critical = 4,
    }
}
