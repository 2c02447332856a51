using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Location {

    [GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum ValidationLevelType : int {
        [EnumMember(Value = "Unknown")]
        Unknown = 0,
        [EnumMember(Value = "Premise")]
        Premise = 1,
        [EnumMember(Value = "StreetIntersection")]
        StreetIntersection = 2,
        [EnumMember(Value = "MotorwayJunction")]
        MotorwayJunction = 3,
        [EnumMember(Value = "Street")]
        Street = 4,
        [EnumMember(Value = "ZipCode")]
        ZipCode = 5,
        [EnumMember(Value = "Municipality")]
        Municipality = 6,
        [EnumMember(Value = "Alarm")]
        Alarm = 7,
        [EnumMember(Value = "ApproxLocation")]
        ApproxLocation = 8,
    }
}
