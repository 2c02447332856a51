namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming {
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class UnitLocation
    {
        [Newtonsoft.Json.JsonProperty("callSignId", Required = Newtonsoft.Json.Required.Always, PropertyName="callSignId")]
        public string CallSignId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("cadUnitKey", Required = Newtonsoft.Json.Required.Always, PropertyName="cadUnitKey")]
        public string CadUnitKey { get; set; }
    
        [Newtonsoft.Json.JsonProperty("state", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="state")]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public UnitLocationState? State { get; set; }
    
        [Newtonsoft.Json.JsonProperty("displayIcon", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="displayIcon")]
        public DisplayIcon DisplayIcon { get; set; }
    
        [Newtonsoft.Json.JsonProperty("latitude", Required = Newtonsoft.Json.Required.Always, PropertyName="latitude")]
        public double Latitude { get; set; }
    
        [Newtonsoft.Json.JsonProperty("longitude", Required = Newtonsoft.Json.Required.Always, PropertyName="longitude")]
        public double Longitude { get; set; }
    
        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;
    }
}
