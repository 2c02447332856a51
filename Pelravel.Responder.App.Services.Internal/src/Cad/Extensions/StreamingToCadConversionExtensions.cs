/*
 * Converts Cad records for involved vehicles, subjects, locations, addresses, jurisdictions and
 * caller location data into the matching Streaming records, the reverse of the ToCad mappers.
 * Every method returns null for a null argument. Otherwise it creates a new Streaming object and
 * hands each nested record to the mapper for its type. The calls run from involved vehicle to
 * vehicle, and from subject through person to the location and caller location lists. Location and
 * caller location data both run on to address and then jurisdiction. No state is shared between
 * calls.
 */
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Extensions
{
    using Cad = Pelravel.Responder.Core.GatewayClients.Generated.Cad;
    using Streaming = Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

    /// <summary>
    /// Both directions list the same fields, so a property mapped in one direction but not the
    /// other is lost on a round trip. Keep the two classes in step whenever either shape changes.
    /// </summary>
    public static class StreamingToCadConversionExtensions
    {
        /// <summary>
        /// ToStreamingVehicleDto handles null, so a null inner Vehicle comes back as null while the
        /// involved vehicle itself is still created.
        /// </summary>
        public static Streaming.InvolvedVehicle? ToStreamingInvolvedVehicleDto(this Cad.InvolvedVehicle? vehicle)
        {
            return vehicle is null
                ? null
                : new Streaming.InvolvedVehicle
                {
                    Key = vehicle.Key,
                    Vehicle = vehicle.Vehicle.ToStreamingVehicleDto(),
                    RoleKeys = vehicle.RoleKeys,
                    AdditionalProperties = vehicle.AdditionalProperties
                };
        }

        /// <summary>
        /// Every vehicle field is a plain value or key and is set directly. Nothing nested needs
        /// its own conversion.
        /// </summary>
        public static Streaming.Vehicle? ToStreamingVehicleDto(this Cad.Vehicle? vehicle)
        {
            return vehicle is null
                ? null
                : new Streaming.Vehicle
                {
                    LicensePlate = vehicle.LicensePlate,
                    Year = vehicle.Year,
                    Vin = vehicle.Vin,
                    AdditionalProperties = vehicle.AdditionalProperties,
                    Comment = vehicle.Comment,
                    Owner = vehicle.Owner,
                    LicenseExpiration = vehicle.LicenseExpiration,
                    LicenseState = vehicle.LicenseState,
                    MakeAlias = vehicle.MakeAlias,
                    MakeKey = vehicle.MakeKey,
                    ModelAlias = vehicle.ModelAlias,
                    ModelKey = vehicle.ModelKey,
                    StyleKey = vehicle.StyleKey,
                    WhenCreated = vehicle.WhenCreated,
                    LicenseStateKey = vehicle.LicenseStateKey,
                    LicenseTypeKey = vehicle.LicenseTypeKey,
                    PrimaryColorKey = vehicle.PrimaryColorKey,
                    SecondaryColorKey = vehicle.SecondaryColorKey
                };
        }

        /// <summary>
        /// Person is read for each field with no null check, so Person must be set whenever the
        /// subject itself is not null.
        /// </summary>
        public static Streaming.Subject? ToStreamingSubjectDto(this Cad.Subject? subject)
        {
            // The address and caller location lists are rebuilt with ToList, so the Streaming
            // person holds new list instances. Caller location entries go through
            // ToStreamingANIALIDto, which in turn converts each entry's address and jurisdiction.
            return subject is null
                ? null
                : new Streaming.Subject
                {
                    Key = subject.Key,
                    Role = subject.Role,
                    ContactRequested = subject.ContactRequested,
                    RoleKey = subject.RoleKey,
                    AdditionalProperties = subject.AdditionalProperties,
                    Person = new Streaming.Person
                    {
                        FirstName = subject.Person.FirstName,
                        MiddleName = subject.Person.MiddleName,
                        LastName = subject.Person.LastName,
                        DateOfBirth = subject.Person.DateOfBirth,
                        AdditionalProperties = subject.Person.AdditionalProperties,
                        GenderKey = subject.Person.GenderKey,
                        RaceKey = subject.Person.RaceKey,
                        Address = subject.Person.Address.ToNonNull().Select(ToStreamingLocationDto).ToList(),
                        Age = subject.Person.Age,
                        Aniali = subject.Person.Aniali.ToNonNull().Select(ToStreamingANIALIDto).ToList(),
                        Comment = subject.Person.Comment,
                        Height = subject.Person.Height,
                        Phone = subject.Person.Phone,
                        Suffix = subject.Person.Suffix,
                        Weight = subject.Person.Weight,
                        BuildKey = subject.Person.BuildKey,
                        WhenCreated = subject.Person.WhenCreated,
                        DriverLicenseNumber = subject.Person.DriverLicenseNumber,
                        DriverLicenseState = subject.Person.DriverLicenseState,
                        E911CallKey = subject.Person.E911CallKey,
                        EyeColorKey = subject.Person.EyeColorKey,
                        HairColorKey = subject.Person.HairColorKey,
                        DriverLicenseStateKey = subject.Person.DriverLicenseStateKey
                    }
                };
        }

        /// <summary>
        /// The wrapped address goes through ToStreamingAddressDto. Key and AdditionalProperties
        /// pass across unchanged.
        /// </summary>
        public static Streaming.Location? ToStreamingLocationDto(this Cad.Location? location)
        {
            return location is null
                ? null
                : new Streaming.Location
                {
                    Key = location.Key,
                    Address = location.Address.ToStreamingAddressDto(),
                    AdditionalProperties = location.AdditionalProperties
                };
        }

        /// <summary>
        /// Jurisdiction is the only member handed to another mapper. Coordinates, verification
        /// level and all text parts of the address are set directly.
        /// </summary>
        public static Streaming.Address? ToStreamingAddressDto(this Cad.Address? address)
        {
            return address is null
                ? null
                : new Streaming.Address
                {
                    Key = address.Key,
                    City = address.City,
                    State = address.State,
                    Zip = address.Zip,
                    CrossStreet = address.CrossStreet,
                    Latitude = address.Latitude,
                    Longitude = address.Longitude,
                    AdditionalProperties = address.AdditionalProperties,
                    Apartment = address.Apartment,
                    Building = address.Building,
                    Description = address.Description,
                    Floor = address.Floor,
                    Intersection = address.Intersection,
                    Jurisdiction = address.Jurisdiction.ToStreamingJurisdictionDto(),
                    Name = address.Name,
                    Subdivision = address.Subdivision,
                    CommonPlace = address.CommonPlace,
                    FullText = address.FullText,
                    GeoverificationLevel = address.GeoverificationLevel,
                    IsVerified = address.IsVerified
                };
        }

        /// <summary>
        /// This is the innermost mapper: ToStreamingAddressDto calls it, and it calls nothing
        /// further.
        /// </summary>
        public static Streaming.Jurisdiction? ToStreamingJurisdictionDto(this Cad.Jurisdiction? jurisdiction)
        {
            return jurisdiction is null
                ? null
                : new Streaming.Jurisdiction
                {
                    AreaKey = jurisdiction.AreaKey,
                    BeatKey = jurisdiction.BeatKey,
                    SectorKey = jurisdiction.SectorKey,
                    AdditionalProperties = jurisdiction.AdditionalProperties
                };
        }

        /// <summary>
        /// The address goes through ToStreamingAddressDto, so an address on the caller location
        /// data brings its jurisdiction across too. The remaining fields pass unchanged.
        /// </summary>
        public static Streaming.ANIALI? ToStreamingANIALIDto(this Cad.ANIALI? aniali)
        {
            return aniali is null
                ? null
                : new Streaming.ANIALI
                {
                    Address = aniali.Address.ToStreamingAddressDto(),
                    Carrier = aniali.Carrier,
                    Esn = aniali.Esn,
                    ConfidenceLevel = aniali.ConfidenceLevel,
                    PhoneNumber = aniali.PhoneNumber,
                    RawData = aniali.RawData,
                    UncertaintyRadius = aniali.UncertaintyRadius,
                    WhenReceived = aniali.WhenReceived,
                    ClassOfService = aniali.ClassOfService,
                    AdditionalProperties = aniali.AdditionalProperties
                };
        }
    }
}
