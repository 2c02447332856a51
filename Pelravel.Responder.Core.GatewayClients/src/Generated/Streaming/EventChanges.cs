namespace Pelravel.Responder.Core.GatewayClients.Generated.Streaming {
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class EventChanges : Pelravel.Responder.Core.GatewayClients.Generated.Streaming.StreamingResponse
    {
        [Newtonsoft.Json.JsonProperty("payload", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="payload")]
        public EventChangesPayload Payload { get; set; }
    
        [Newtonsoft.Json.JsonProperty("batchSize", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="batchSize")]
        public int? BatchSize { get; set; }
    
        [Newtonsoft.Json.JsonProperty("batchIndex", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="batchIndex")]
        public int? BatchIndex { get; set; }
    
        [Newtonsoft.Json.JsonProperty("batchId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName="batchId")]
        public string BatchId { get; set; }
    }
}
