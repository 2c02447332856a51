/*
 * Immutable request carrying the address text, city and optional proximity for a suggestion
 * search. Value equality over all three fields makes two requests with the same input compare and
 * hash alike.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.LocationServices.Gis;

public sealed class GisAddressRequest
{
    public GisAddressRequest(string address, string city, AddressFieldTypeProximity? proximity)
    {
        this.Address = address;
        this.City = city;
        this.Proximity = proximity;
    }

    public string Address { get; }
    public string City { get; }

    public AddressFieldTypeProximity? Proximity { get; }

    /// <summary>
    /// Strings compare ordinally and case-sensitively, so "Main St" and "main st" are different
    /// requests.
    /// </summary>
    private bool Equals(GisAddressRequest other)
    {
        return this.Address == other.Address && this.City == other.City &&
               this.Proximity == other.Proximity;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        return obj is GisAddressRequest req && this.Equals(req);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(this.Address, this.City, this.Proximity);
    }
}
