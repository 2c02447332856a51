namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ReportNumber
    {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [Newtonsoft.Json.JsonPropertyAttribute("key", Required = Newtonsoft.Json.Required.Always)]
        public string? Key { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("alias", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Alias { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("unitHandle", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public UnitHandle_2? UnitHandle { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("agencyAlias", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? AgencyAlias { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("whenReportNumberInserted", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? WhenReportNumberInserted { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        { 
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }

    }

}
