/*
 * Generated-style models of the map configuration service: a basemap with its ordered layers, and
 * the map layer specifications, read polymorphically through their "type" property (an unknown
 * type stays a plain LayerDto). Enumerations are read and written by name.
 */
#nullable disable
namespace Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig
{
    using System = global::System;

    public partial class BasemapDto
    {
        /// <summary>
        /// Missing or null properties keep their initializer values because
        /// NullValueHandling.Ignore also applies when reading, and Required.Default makes no
        /// property mandatory.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("esriId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EsriId { get; set; }

        [Newtonsoft.Json.JsonProperty("thumbnailUrl", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ThumbnailUrl { get; set; }

        /// <summary>
        /// A missing or null layers property leaves this empty collection in place instead of null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("layers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<BasemapLayer> Layers { get; set; } = new System.Collections.ObjectModel.Collection<BasemapLayer>();
    }

    public partial class BasemapLayer
    {
        /// <summary>
        /// Read by enum name through StringEnumConverter; a missing type leaves Invalid, the zero
        /// value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("type", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BasemapLayerType Type { get; set; }

        [Newtonsoft.Json.JsonProperty("url", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Url { get; set; }

        /// <summary>
        /// A missing order reads as 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("order", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double Order { get; set; }
    }

    /// <summary>
    /// JSON carries these members by name, so renaming a member stops that name from being read,
    /// while the numbers only matter in memory.
    /// </summary>
    public enum BasemapLayerType
    {
        Invalid = 0,
        EsriImagery = 1,
        EsriVectorBasemapStyle = 2,
        OpenStreetMap = 3,
        BingMap = 4,
        Tile = 5,
        TileServer = 6,
        Xyz = 7,
        VectorTileCached = 8,
        MapServer = 9,
        SingleTile = 10,
        Vector = 11,
    }

    [Newtonsoft.Json.JsonConverter(typeof(JsonSubTypes.JsonSubtypes), "type")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(FeatureLayerDto), "FeatureLayer")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(TileLayerDto), "TileLayer")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(ImageryLayerDto), "ImageryLayer")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(SceneLayerDto), "SceneLayer")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(WmtsLayerDto), "WmtsLayer")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(WmsLayerDto), "WmsLayer")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(WebMapLayerDto), "WebMapLayer")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(NwsLayerDto), "NwsLayer")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(AccuWeatherLoopLayerDto), "AccuWeatherLoopLayer")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(AccuWeatherRadarLayerDto), "AccuWeatherRadarLayer")]
    public partial class LayerDto
    {
        /// <summary>
        /// Base of every layer kind; JsonSubtypes reads the type property to choose the subclass,
        /// and this class maps no type property itself.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("order", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double Order { get; set; }

        /// <summary>
        /// Reads as false when isVisible is absent.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("isVisible", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsVisible { get; set; }

        [Newtonsoft.Json.JsonProperty("isHiddenInWidget", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsHiddenInWidget { get; set; }

        /// <summary>
        /// Stays 1 when opacity is missing or null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("opacity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double Opacity { get; set; } = 1;

        /// <summary>
        /// Nullable, so an absent scale limit stays null instead of becoming 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("maxScale", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? MaxScale { get; set; }

        [Newtonsoft.Json.JsonProperty("minScale", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? MinScale { get; set; }
    }

    public partial class UrlLayerDto : LayerDto
    {
        /// <summary>
        /// UrlLayerDto, AuthenticableLayerDto, ProxableLayerDto, RefreshableLayerDto and
        /// PortalItemLayerDto are not registered subtypes, so their properties are only filled
        /// through the listed subclasses that inherit them.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("url", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Url { get; set; }
    }

    public partial class AuthenticableLayerDto : UrlLayerDto
    {
        /// <summary>
        /// Null when the layer JSON has no authenticationOptions object.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("authenticationOptions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public AuthenticationOptions AuthenticationOptions { get; set; }
    }

    public partial class ProxableLayerDto : AuthenticableLayerDto
    {
        [Newtonsoft.Json.JsonProperty("proxy", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Proxy { get; set; }
    }

    public partial class RefreshableLayerDto : ProxableLayerDto
    {
        /// <summary>Minutes between refreshes.</summary>
        [Newtonsoft.Json.JsonProperty("refreshInterval", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? RefreshInterval { get; set; }
    }

    public partial class FeatureLayerDto : RefreshableLayerDto
    {
        /// <summary>
        /// False when absent, unlike IsPopupEnabled, which is nullable and stays null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("labelsVisible", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool LabelsVisible { get; set; }

        [Newtonsoft.Json.JsonProperty("isPopupEnabled", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IsPopupEnabled { get; set; }

        /// <summary>Field names mapped to the labels shown for them.</summary>
        [Newtonsoft.Json.JsonProperty("fieldMappings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, string> FieldMappings { get; set; }
    }

    public partial class TileLayerDto : RefreshableLayerDto
    {
        [Newtonsoft.Json.JsonProperty("isPopupEnabled", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IsPopupEnabled { get; set; }
    }

    public partial class ImageryLayerDto : RefreshableLayerDto
    {
        [Newtonsoft.Json.JsonProperty("isPopupEnabled", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IsPopupEnabled { get; set; }
    }

    public partial class WmtsLayerDto : ProxableLayerDto
    {
        [Newtonsoft.Json.JsonProperty("activeLayer", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ActiveLayer { get; set; }
    }

    public partial class WmsLayerDto : ProxableLayerDto
    {
    }

    public partial class PortalItemLayerDto : LayerDto
    {
        /// <summary>
        /// These layers have no url property of their own; the item's url and id come from this
        /// object.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("portalItem", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public PortalItemOptions PortalItem { get; set; }
    }

    public partial class SceneLayerDto : PortalItemLayerDto
    {
    }

    public partial class WebMapLayerDto : PortalItemLayerDto
    {
    }

    public partial class NwsLayerDto : LayerDto
    {
    }

    public partial class AccuWeatherLoopLayerDto : LayerDto
    {
    }

    public partial class AccuWeatherRadarLayerDto : LayerDto
    {
    }

    public partial class PortalItemOptions
    {
        [Newtonsoft.Json.JsonProperty("url", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Url { get; set; }

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id { get; set; }
    }

    public partial class AuthenticationOptions
    {
        /// <summary>
        /// Read by name; a missing authenticationType gives None.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("authenticationType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public AuthenticationOptionsAuthenticationType AuthenticationType { get; set; }

        /// <summary>
        /// False when the property is absent.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("authenticateUsingCCAdminProxy", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool AuthenticateUsingCCAdminProxy { get; set; }
    }

    /// <summary>
    /// None is the zero value, so a missing authenticationType ends up here.
    /// </summary>
    public enum AuthenticationOptionsAuthenticationType
    {
        None = 0,
        Basic = 1,
        Token = 2,
    }
}
