/*
 * Tracker choices, with JSON strings responder and arcGis; Responder is the default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;

public enum Tracker {
    [EnumMember(Value = "responder")]
    Responder,
    [EnumMember(Value = "arcGis")]
    ArcGis,
}
