/*
 * Extension helpers that turn URL strings from configuration objects into Uri instances, and a
 * layer's refresh interval in minutes into a TimeSpan.
 */
using FeatureLayer = Esri.ArcGISRuntime.Mapping.FeatureLayer;
using PortalItem = Esri.ArcGISRuntime.Portal.PortalItem;
using UwmConfig = Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using System;
using System.Runtime.CompilerServices;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers {
    public static class LayerExtensions {
        /// <summary>
        /// The Uri constructor throws UriFormatException for a malformed URL.
        /// </summary>
        public static Uri GetUri(this UwmConfig.BasemapLayer dto) => new Uri(dto.Url);

        public static Uri GetUri(this UwmConfig.UrlLayerDto layer) => new Uri(layer.Url);

        public static Uri GetUri(this UwmConfig.PortalItemOptions portalItemOptions) => new Uri(portalItemOptions.Url);

        /// <summary>
        /// A missing interval becomes zero minutes; a value of 5 gives five minutes.
        /// </summary>
        public static TimeSpan GetRefreshInterval(this UwmConfig.RefreshableLayerDto layer) =>
            TimeSpan.FromMinutes(layer.RefreshInterval ?? default);
    }
}
