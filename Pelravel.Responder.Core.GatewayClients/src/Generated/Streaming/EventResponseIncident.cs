namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming {
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class EventResponseIncident : Pelravel.Responder.Core.GatewayClients.Generated.Streaming.EventResponse
    {
        [Newtonsoft.Json.JsonProperty("commentsEtag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="commentsEtag")]
        public string CommentsEtag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("addressEtag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="addressEtag")]
        public string AddressEtag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("premHazardsEtag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="premHazardsEtag")]
        public string PremHazardsEtag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("prevIncidentsEtag", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="prevIncidentsEtag")]
        public string PrevIncidentsEtag { get; set; }
    
        [Newtonsoft.Json.JsonProperty("premHazards", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="premHazards")]
        public V2PremiseHazards PremHazards { get; set; }
    
        [Newtonsoft.Json.JsonProperty("prevIncidents", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="prevIncidents")]
        public System.Collections.Generic.ICollection<PreviousIncident> PrevIncidents { get; set; }
    
        [Newtonsoft.Json.JsonProperty("data", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="data")]
        public EventResponseIncidentData Data { get; set; }
    
        [Newtonsoft.Json.JsonProperty("comments", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="comments")]
        public EventResponseIncidentCommentsData Comments { get; set; }

        [Newtonsoft.Json.JsonProperty("isMyRecent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IsMyRecent { get; set; }
    }
}
