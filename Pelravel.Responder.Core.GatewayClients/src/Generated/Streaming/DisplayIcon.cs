namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming {
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class DisplayIcon
    {
        [Newtonsoft.Json.JsonProperty("icon", Required = Newtonsoft.Json.Required.Always, PropertyName="icon")]
        public string Icon { get; set; }
    
        [Newtonsoft.Json.JsonProperty("iconBackground", Required = Newtonsoft.Json.Required.Always, PropertyName="iconBackground")]
        public string IconBackground { get; set; }
    
        [Newtonsoft.Json.JsonProperty("iconColor", Required = Newtonsoft.Json.Required.Always, PropertyName="iconColor")]
        public string IconColor { get; set; }
    
        [Newtonsoft.Json.JsonProperty("borderShape", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="borderShape")]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public DisplayIconBorderShape? BorderShape { get; set; }
    
        [Newtonsoft.Json.JsonProperty("displayExteriorRing", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="displayExteriorRing")]
        public bool? DisplayExteriorRing { get; set; }
    
        [Newtonsoft.Json.JsonProperty("exteriorRingColor", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="exteriorRingColor")]
        public string ExteriorRingColor { get; set; }
    
        [Newtonsoft.Json.JsonProperty("displayBadge", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="displayBadge")]
        public bool? DisplayBadge { get; set; }
    
        [Newtonsoft.Json.JsonProperty("badgeColor", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="badgeColor")]
        public string BadgeColor { get; set; }
    
        [Newtonsoft.Json.JsonProperty("voiceModifier", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="voiceModifier")]
        public bool? VoiceModifier { get; set; }
    
        [Newtonsoft.Json.JsonProperty("badgeShape", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="badgeShape")]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public DisplayIconBadgeShape? BadgeShape { get; set; } = DisplayIconBadgeShape.Circle;
    
        [Newtonsoft.Json.JsonProperty("useOffDutyOverlay", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="useOffDutyOverlay")]
        public bool? UseOffDutyOverlay { get; set; } = true;
    
        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;
    }
}
