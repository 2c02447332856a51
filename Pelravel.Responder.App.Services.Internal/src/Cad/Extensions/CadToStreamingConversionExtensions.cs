/*
 * Converts the Streaming records for involved vehicles, subjects, locations, addresses,
 * jurisdictions and caller location data into the matching Cad records. Each method returns null
 * for a null argument. Otherwise it builds a new Cad object field by field and passes each nested
 * part to the sibling method for that part. Conversions nest: an involved vehicle calls the
 * vehicle mapper, and a subject builds its person inline and maps that person's address and caller
 * location lists. A location and caller location data both call the address mapper, which calls
 * the jurisdiction mapper. The methods keep no state, so call order does not matter.
 */
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Extensions
{
    using Cad = Pelravel.Responder.Core.GatewayClients.Generated.Cad;
    using Streaming = Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

    public static class CadToStreamingConversionExtensions
    {
        /// <summary>
        /// Key, RoleKeys and AdditionalProperties pass across without conversion. Only the nested
        /// Vehicle goes through ToCadVehicleDto, so a null inner vehicle stays null while the
        /// involved vehicle is still created.
        /// </summary>
        public static Cad.InvolvedVehicle? ToCadInvolvedVehicleDto(this Streaming.InvolvedVehicle? vehicle)
        {
            return vehicle is null
                ? null
                : new Cad.InvolvedVehicle
                {
                    Key = vehicle.Key,
                    Vehicle = vehicle.Vehicle.ToCadVehicleDto(),
                    RoleKeys = vehicle.RoleKeys,
                    AdditionalProperties = vehicle.AdditionalProperties
                };
        }

        /// <summary>
        /// No part of a vehicle needs converting, so every field is set directly. A property added
        /// to either vehicle shape is left out of the result until it gets its own line here.
        /// </summary>
        public static Cad.Vehicle? ToCadVehicleDto(this Streaming.Vehicle? vehicle)
        {
            return vehicle is null
                ? null
                : new Cad.Vehicle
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
        /// Unlike the other mappers, this one does not guard its nested part: Person is read
        /// directly for every field. A non-null subject therefore needs a non-null Person. A new
        /// Cad Person is always created for a non-null subject.
        /// </summary>
        public static Cad.Subject? ToCadSubjectDto(this Streaming.Subject? subject)
        {
            // The person's address list is mapped entry by entry with ToCadLocationDto, and the
            // caller location list with ToCadANIALIDto. ToList always builds a new list, so the
            // Cad person never holds the Streaming list instance.
            return subject is null
                ? null
                : new Cad.Subject
                {
                    Key = subject.Key,
                    Role = subject.Role,
                    RoleKey = subject.RoleKey,
                    ContactRequested = subject.ContactRequested,
                    AdditionalProperties = subject.AdditionalProperties,
                    Person = new Cad.Person
                    {
                        FirstName = subject.Person.FirstName,
                        MiddleName = subject.Person.MiddleName,
                        LastName = subject.Person.LastName,
                        DateOfBirth = subject.Person.DateOfBirth,
                        Age = subject.Person.Age,
                        Address = subject.Person.Address.ToNonNull().Select(ToCadLocationDto).ToList(),
                        Aniali = subject.Person.Aniali.ToNonNull().Select(ToCadANIALIDto).ToList(),
                        Comment = subject.Person.Comment,
                        AdditionalProperties = subject.Person.AdditionalProperties,
                        Height = subject.Person.Height,
                        Phone = subject.Person.Phone,
                        Suffix = subject.Person.Suffix,
                        Weight = subject.Person.Weight,
                        BuildKey = subject.Person.BuildKey,
                        GenderKey = subject.Person.GenderKey,
                        RaceKey = subject.Person.RaceKey,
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
        /// A location wraps one address, which goes through ToCadAddressDto. A location with no
        /// address therefore yields a Cad location whose Address is null.
        /// </summary>
        public static Cad.Location? ToCadLocationDto(this Streaming.Location? location)
        {
            return location is null
                ? null
                : new Cad.Location
                {
                    Address = location.Address.ToCadAddressDto(),
                    Key = location.Key,
                    AdditionalProperties = location.AdditionalProperties
                };
        }

        /// <summary>
        /// Jurisdiction is the only member converted by another method. Coordinates, verification
        /// flags and the free-text parts of the address carry over unchanged.
        /// </summary>
        public static Cad.Address? ToCadAddressDto(this Streaming.Address? address)
        {
            return address is null
                ? null
                : new Cad.Address
                {
                    Apartment = address.Apartment,
                    Building = address.Building,
                    City = address.City,
                    CommonPlace = address.CommonPlace,
                    Description = address.Description,
                    Floor = address.Floor,
                    Intersection = address.Intersection,
                    Jurisdiction = address.Jurisdiction.ToCadJurisdictionDto(),
                    Key = address.Key,
                    Latitude = address.Latitude,
                    Longitude = address.Longitude,
                    Name = address.Name,
                    State = address.State,
                    Subdivision = address.Subdivision,
                    Zip = address.Zip,
                    CrossStreet = address.CrossStreet,
                    FullText = address.FullText,
                    AdditionalProperties = address.AdditionalProperties,
                    GeoverificationLevel = address.GeoverificationLevel,
                    IsVerified = address.IsVerified
                };
        }

        /// <summary>
        /// This is the innermost mapper and calls no other. Area, beat and sector keys are handed
        /// over as they are.
        /// </summary>
        public static Cad.Jurisdiction? ToCadJurisdictionDto(this Streaming.Jurisdiction? jurisdiction)
        {
            return jurisdiction is null
                ? null
                : new Cad.Jurisdiction
                {
                    AreaKey = jurisdiction.AreaKey,
                    BeatKey = jurisdiction.BeatKey,
                    SectorKey = jurisdiction.SectorKey,
                    AdditionalProperties = jurisdiction.AdditionalProperties
                };
        }

        /// <summary>
        /// Caller location data converts its Address the same way a location does. Phone number,
        /// carrier, confidence, uncertainty radius and receive time pass through unchanged.
        /// </summary>
        public static Cad.ANIALI? ToCadANIALIDto(this Streaming.ANIALI? aniali)
        {
            return aniali is null
                ? null
                : new Cad.ANIALI
                {
                    Address = aniali.Address.ToCadAddressDto(),
                    Carrier = aniali.Carrier,
                    Esn = aniali.Esn,
                    AdditionalProperties = aniali.AdditionalProperties,
                    ConfidenceLevel = aniali.ConfidenceLevel,
                    PhoneNumber = aniali.PhoneNumber,
                    RawData = aniali.RawData,
                    UncertaintyRadius = aniali.UncertaintyRadius,
                    WhenReceived = aniali.WhenReceived,
                    ClassOfService = aniali.ClassOfService
                };
        }
    }
}
