namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum IncidentIconBorderShape
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Circle")]
        Circle = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Diamond")]
        Diamond = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Triangle")]
        Triangle = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Hexagon")]
        Hexagon = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Site")]
        Site = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"Square")]
        Square = 5,
    }
}
