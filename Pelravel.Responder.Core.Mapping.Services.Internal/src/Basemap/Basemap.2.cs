/*
 * Holds one basemap's display data as set at creation: Esri id, thumbnail, display name and
 * whether the app can show it. It also carries the source BasemapDto for anything beyond these
 * properties.
 */
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Basemap
{
    public class Basemap : IBasemap
    {
        public string? EsriId { get; init; }
        public string? ThumbnailUrl { get; init; }
        public string? DisplayName { get; init; }
        public bool IsSupported { get; init; }

        /// <summary>
        /// The DTO this basemap was generated from.
        /// May contain more information than the reduced Basemap properties
        /// Can be used to retrieve additional information from basemaps, such as all sublayers of a web map
        /// </summary>
        public BasemapDto FullDto { get; init; }
    }
}
