/*
 * Extension helpers that turn configuration layer records into runtime values: their Url strings
 * become Uri objects, and an optional refresh interval in minutes becomes a TimeSpan.
 */
using System;
using CoreServicesConfig = Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;

public static class LayerExtensions
{
    #region Uri

    public static Uri GetUri(this CoreServicesConfig.BasemapLayer dto) => new Uri(dto.Url);
    public static Uri GetUri(this CoreServicesConfig.UrlLayerDto layer) => new Uri(layer.Url);
    public static Uri GetUri(this CoreServicesConfig.PortalItemOptions portalItemOptions) => new Uri(portalItemOptions.Url);

    #endregion
    public static TimeSpan GetRefreshInterval(this CoreServicesConfig.RefreshableLayerDto layer)
    {
        // A missing interval yields TimeSpan.Zero, while a value of 5, for example, gives five
        // minutes.
        if (layer.RefreshInterval is { } refreshInterval)
            return TimeSpan.FromMinutes(refreshInterval);

        return TimeSpan.Zero;
    }
}
