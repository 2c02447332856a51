using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
public enum ChunkHttpMethod
{
    [EnumMember(Value = "PUT")]
    PUT,
    [EnumMember(Value = "POST")]
    POST,
    [EnumMember(Value = "PATCH")]
    PATCH,
    [EnumMember(Value = "GET")]
    GET,
    [EnumMember(Value = "DELETE")]
    DELETE,
}
