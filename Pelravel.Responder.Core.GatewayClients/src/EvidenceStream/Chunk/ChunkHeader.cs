using Newtonsoft.Json;

namespace Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
public class ChunkHeader
{
    [JsonProperty("key", Required = Required.Always)]
    public string Key { get; set; }
    [JsonProperty("value", Required = Required.Always)]
    public string Value { get; set; }
}
