/*
 * Routing sources are read from JSON by "type"; arcGisOnline and mobileMapPackage pick their
 * classes and match the strings in RoutingSourceType.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;

[JsonConverter(typeof(JsonSubtypes), "type")]
[JsonSubtypes.KnownSubType(typeof(ArcGisOnlineRoutingSource), "arcGisOnline")]
[JsonSubtypes.KnownSubType(typeof(MobileMapPackageRoutingSource), "mobileMapPackage")]
public interface IRoutingSource {
    RoutingSourceType Type { get; }
}
