using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Search {

    [GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum HeaderCategory : int {
        [EnumMember(Value = "commonQuery")]
        CommonQuery = 0,
        [EnumMember(Value = "rms")]
        Rms = 1,
        [EnumMember(Value = "bdp")]
        Bdp = 2,
        [EnumMember(Value = "statelink")]
        Statelink = 3,
        [EnumMember(Value = "pdq")]
        Pdq = 4,
    }
}
