namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum TriggerType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"connect")]
        Connect = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"logout")]
        Logout = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"shutdown")]
        Shutdown = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"immediate")]
        Immediate = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"cadence")]
        Cadence = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"distance")]
        Distance = 5,
    }
}
