namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming {
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class IncidentIcon
    {
        [Newtonsoft.Json.JsonProperty("icon", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="icon")]
        public string Icon { get; set; }
    
        [Newtonsoft.Json.JsonProperty("iconColor", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="iconColor")]
        public string IconColor { get; set; }
    
        [Newtonsoft.Json.JsonProperty("iconBackground", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="iconBackground")]
        public string IconBackground { get; set; }
    
        [Newtonsoft.Json.JsonProperty("borderShape", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="borderShape")]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public IncidentIconBorderShape? BorderShape { get; set; }
    
        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;
    }
}
