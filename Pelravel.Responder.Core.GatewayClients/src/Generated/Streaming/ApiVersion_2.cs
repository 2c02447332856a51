namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ApiVersion_2
    {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [Newtonsoft.Json.JsonPropertyAttribute("major", Required = Newtonsoft.Json.Required.Always)]
        public string? Major { get; set; } = "1";

        [Newtonsoft.Json.JsonPropertyAttribute("minor", Required = Newtonsoft.Json.Required.Always)]
        public string? Minor { get; set; } = "64";

        [Newtonsoft.Json.JsonPropertyAttribute("revision", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Revision { get; set; } = "0";

        [Newtonsoft.Json.JsonPropertyAttribute("build", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Build { get; set; } = "0";

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        { 
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }

    }

}
