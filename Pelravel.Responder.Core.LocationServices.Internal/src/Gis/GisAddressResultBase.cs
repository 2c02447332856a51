/*
 * Holds the address fields of a GIS address result, all fixed at construction. Derived types pass
 * gateway values to the protected constructor, which keeps the strings as given, stores the
 * location mark enum as a string and turns a missing verification flag into false.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.LocationServices.Internal.Gis;

/// <summary>
/// Base class from which <see cref="IGisAddressResultBase" /> derive.
/// </summary>
#pragma warning disable CS1591
public abstract class GisAddressResultBase : IGisAddressResultBase
{
    protected GisAddressResultBase(
        string? address,
        string? state,
        string? city,
        string? zipCode,
        string? locationName,
        LocationMark? locationMark,
        bool? isVerified)
    {
        Address = address;
        State = state;
        City = city;
        ZipCode = zipCode;
        LocationName = locationName;
        // A null mark stays null. Otherwise the value stored is the string that GetEnumMemberValue
        // returns for the enum member.
        LocationMark = locationMark?.GetEnumMemberValue();
        // A null isVerified becomes false, so consumers see only true or false and never an
        // unknown state.
        IsVerified = isVerified ?? false;
    }

    public string? Address { get; }

    public string? State { get; }

    public string? City { get; }

    public string? ZipCode { get; }

    public string? LocationName { get; }

    public string? LocationMark { get; }

    public bool IsVerified { get; }
}
