/*
 * A basemap described by the map configuration service, with its full specification.
 */
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;

namespace Pelravel.Responder.Core.Mapping.Services.Basemap
{
    public interface IOnlineBasemap : IBasemap
    {
        /// <summary>
        /// Access to the full config spec of the basemap
        /// </summary>
        BasemapDto FullDto { get; }
    }
}
