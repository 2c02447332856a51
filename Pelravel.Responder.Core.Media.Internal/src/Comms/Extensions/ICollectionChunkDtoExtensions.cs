/*
 * Converts gateway chunk descriptions into ChunkLink values, copying URL, offset, length and
 * headers and parsing the HTTP method name into ChunkHttpMethod.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;

namespace Pelravel.Responder.Core.Media.Internal.Comms.Extensions
{
    public static class ICollectionChunkDtoExtensions
    {
        public static IEnumerable<ChunkLink> ToChunkLinks(this ICollection<ChunkDto> dtos)
        {
            // The indexed Select overload numbers chunks from zero in collection order. The result
            // is lazy, so a bad method name only throws once it is enumerated.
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
            // Enum.TryParse here is case-sensitive and also accepts numeric strings; any other
            // text throws ArgumentException.
            if (!Enum.TryParse(methodString, out ChunkHttpMethod method))
            {
                throw new ArgumentException($"Unexpected HTTP method {methodString}");
            }

            return method;
        }
        
        private static ICollection<ChunkHeader> ToKeyValueObjects(ICollection<ContinuationHeaderDto> dtos)
        {
            // ToList copies the headers eagerly for each chunk.
            return dtos.Select(ToKeyValueObject).ToList();
        }

        private static ChunkHeader ToKeyValueObject(ContinuationHeaderDto dto)
        {
            return new ChunkHeader
            {
                Key = dto.Key,
                Value = dto.Value
            };
        }
    }
}
