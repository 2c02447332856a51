using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;

namespace Pelravel.Responder.Core.Mapping.Services.Basemap
{
    public interface ISupportedBasemapService
    {
        /// <summary>
        /// Indicates if the basemap is supported by the client software.
        /// </summary>
        bool IsSupportedBasemap(BasemapDto basemapInfo);
    }
}
