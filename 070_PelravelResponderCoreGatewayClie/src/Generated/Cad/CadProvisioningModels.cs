/* Generated dispatch gateway models: an incident preset offered for creating an incident, and the jurisdictions of an active plan. */
namespace Pelravel.Responder.Core.GatewayClients.Generated.Cad
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class IncidentInitiate
    {
    }

    public partial class ActivePlan
    {
        [Newtonsoft.Json.JsonProperty("jurisdictions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<Jurisdiction> Jurisdictions { get; set; }
    }
}
