/* Generated search gateway model: how strongly a response line is highlighted. */
namespace Pelravel.Responder.Core.GatewayClients.Generated.Search
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum HighlightLevel
    {
        [System.Runtime.Serialization.EnumMember(Value = @"LOW")]
        Low = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"MEDIUM")]
        Medium = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"HIGH")]
        High = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"CRITICAL")]
        Critical = 3,
    }
}
