/*
 * Choices of source for GIS data, each with the camelCase string it is written as.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.GisData;

using System.Runtime.Serialization;

public enum DataSource
{
    [EnumMember(Value = "esriOnline")]
    EsriOnline,

    [EnumMember(Value = "pelravelGeocoder")]
    PelravelGeocoder,

    [EnumMember(Value = "utahGeocoder")]
    UtahGeocoder
}
