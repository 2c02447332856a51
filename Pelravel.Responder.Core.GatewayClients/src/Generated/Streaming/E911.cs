namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class E911
    {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [Newtonsoft.Json.JsonPropertyAttribute("whenIncidentCallReceived", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? WhenIncidentCallReceived { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("personKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? PersonKey { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("callKey", Required = Newtonsoft.Json.Required.Always)]
        public string? CallKey { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("userKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? UserKey { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("incoming", Required = Newtonsoft.Json.Required.Always)]
        public bool Incoming { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("emergencyNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? EmergencyNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("isMobile", Required = Newtonsoft.Json.Required.Always)]
        public bool IsMobile { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("whenOffered", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? WhenOffered { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("whenAnswered", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? WhenAnswered { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("whenCompleted", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? WhenCompleted { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("whenTransferred", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTimeOffset? WhenTransferred { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("totalSecondsOnHold", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? TotalSecondsOnHold { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("totalSecondsInConference", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? TotalSecondsInConference { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        { 
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }

    }

}
