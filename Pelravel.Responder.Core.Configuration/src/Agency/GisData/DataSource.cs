/*
 * Map data sources, each with a fixed JSON string; the first member is numbered 0 and is the
 * default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.GisData;

public enum DataSource {
    [EnumMember(Value = "esriOnline")]
    EsriOnline,
    [EnumMember(Value = "pelravelGeocoder")]
    PelravelGeocoder,
    [EnumMember(Value = "utahGeocoder")]
    UtahGeocoder,
}
