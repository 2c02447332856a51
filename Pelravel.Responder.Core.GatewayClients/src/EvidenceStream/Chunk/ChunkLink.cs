using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
public class ChunkLink
{
    [JsonProperty("chunkNumber", Required = Required.Always)]
    public long ChunkNumber { get; set; }
    [JsonProperty("start", Required = Required.Always)]
    public long Start { get; set; }
    [JsonProperty("length", Required = Required.Always)]
    public long Length { get; set; }
    [JsonProperty("method", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public ChunkHttpMethod Method { get; set; }
    [JsonProperty("url", Required = Required.Always)]
    public string Url { get; set; }
    [JsonProperty("headers", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<ChunkHeader> Headers { get; set; }
}
