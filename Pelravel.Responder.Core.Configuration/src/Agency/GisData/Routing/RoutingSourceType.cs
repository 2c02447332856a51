/*
 * Routing source kinds; their strings are the IRoutingSource discriminators, so the two lists must
 * stay in step.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;

public enum RoutingSourceType {
    [EnumMember(Value = "arcGisOnline")]
    ArcGisOnline,
    [EnumMember(Value = "mobileMapPackage")]
    MobileMapPackage,
}
