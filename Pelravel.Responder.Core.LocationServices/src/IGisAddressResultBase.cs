/*
 * Address fields common to suggestion and verification results, including a verified flag.
 */
namespace Pelravel.Responder.Core.LocationServices.Gis;

public interface IGisAddressResultBase
{
    string Address { get; }
    string State { get; }
    string City { get; }
    string ZipCode { get; }
    string LocationName { get; }
    string LocationMark { get; }
    bool IsVerified { get; }
}
