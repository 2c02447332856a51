using Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;

namespace Pelravel.Responder.Core.Media.Internal.Comms.Extensions;

public static class ICollectionChunkDtoExtensions
{
    public static IEnumerable<ChunkLink> ToChunkLinks(this ICollection<ChunkDto> dtos)
    {
        return dtos.Select(ToChunkLink);
    }

    public static ChunkLink ToChunkLink(this ChunkDto dto, int index)
    {
        return new ChunkLink
        {
            ChunkNumber = index,
            Headers = ToKeyValueObjects(dto.Headers),
            Length = dto.Length,
            Method = ToHttpMethod(dto.Method),
            Start = dto.Offset,
            Url = dto.Url
        };
    }

    private static ChunkHttpMethod ToHttpMethod(string methodString)
    {
        if (!Enum.TryParse(methodString, out ChunkHttpMethod method))
        {
            throw new ArgumentException($"Unexpected HTTP method {methodString}");
        }

        return method;
    }

    private static ICollection<ChunkHeader> ToKeyValueObjects(ICollection<ContinuationHeaderDto> dtos)
    {
        return dtos.Select(ToKeyValueObject).ToList();
    }

    private static ChunkHeader ToKeyValueObject(ContinuationHeaderDto dto)
    {
        return new ChunkHeader { Key = dto.Key, Value = dto.Value };
    }
}
