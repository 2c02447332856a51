/*
 * Holds just the JSON "type" field, for naming a response's type.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Streaming.ResponseHandler;

public class UnknownStreamingResponse
{
    [JsonProperty("type")]
    public string? Type { get; set; }
}
