/*
 * Maps the configuration's lookup type onto the GIS request enum, whose members serialize as the
 * lowercase strings in their EnumMember attributes.
 */
using System.Runtime.Serialization;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.LocationServices.Gis;

public enum GisLocationRequestLookupType
{
    [EnumMember(Value = "address")] Address,

    [EnumMember(Value ="intersection")]
    Intersection
}

public static class GisLookupTypeExtensions
{
    public static GisLocationRequestLookupType ToGisAddressLookupType(this LookupType lookupType)
    {
        // Any other LookupType value, including an undefined cast integer, throws
        // ArgumentOutOfRangeException.
        return lookupType switch
        {
            LookupType.Address => GisLocationRequestLookupType.Address,
            LookupType.Intersection => GisLocationRequestLookupType.Intersection,
            _ => throw new ArgumentOutOfRangeException(nameof(lookupType), lookupType, null)
        };
    }
}
