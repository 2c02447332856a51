namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IncidentComment
    {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [Newtonsoft.Json.JsonPropertyAttribute("key", Required = Newtonsoft.Json.Required.Always)]
        public string? Key { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("comments", Required = Newtonsoft.Json.Required.Always)]
        public string? Comments { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("whenEntered", Required = Newtonsoft.Json.Required.Always)]
        public System.DateTimeOffset WhenEntered { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("sourceKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? SourceKey { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("audience", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Audience { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("onBehalfOfUnit", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public UnitHandle_2? OnBehalfOfUnit { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("onBehalfOfUser", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public PersonnelHandle_2? OnBehalfOfUser { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("enteredBy", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public PersonnelHandle_2? EnteredBy { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("device", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DeviceHandle_2? Device { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("isPriority", Required = Newtonsoft.Json.Required.Always)]
        public bool IsPriority { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        { 
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }

    }

}
