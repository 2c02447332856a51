/*
 * Represents an immutable address, built either from a full set of GIS fields or from bare
 * coordinates, with value equality and a cached check for whether it is populated. Both public
 * constructors chain to the private one, which creates the lazy populated flag before any property
 * is assigned. The flag is computed from the properties only when IsPopulated is first read. Clone
 * rebuilds the object through the full constructor, so the copy gets its own cache. Equality
 * compares every property except IsVerified, and the hash uses a subset of those properties.
 */
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Text;
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Value
{
    /// <summary>
    /// This structure is used to create a value containing the results of a call to the GIS from the form manager.
    /// </summary>
    /// <remarks>
    /// The parameters should never be null or whitespace.
    /// </remarks>
    public class AddressValue : IEquatable<AddressValue>
    {
        /// <summary>
        /// No argument is checked. Null strings are stored as given, and IsPopulated and Equals
        /// both cope with null.
        /// </summary>
        public AddressValue(
            string streetFullText,
            string city,
            string state,
            string zip,
            string locationName,
            string locationMark,
            bool isVerified,
            GeoCoordinate? location,
            string jurisdiction,
            string reportingDistrict,
            string? cadAreaKey = null,
            string? cadBeatKey = null,
            string? cadSectorKey = null)
                : this()
        {
            StreetFullText = streetFullText;
            City = city;
            State = state;
            Zip = zip;
            LocationName = locationName;
            LocationMark = locationMark;
            IsVerified = isVerified;
            Location = location;
            Jurisdiction = jurisdiction;
            ReportingDistrict = reportingDistrict;
            CadAreaKey = cadAreaKey;
            CadBeatKey = cadBeatKey;
            CadSectorKey = cadSectorKey;
        }

        /// <summary>
        /// Constructs an instance of <see cref="AddressValue"/> from a geo coordinate created by
        /// <see cref="ResponderLocation.ToGeoCoordinate"/>. Primarily used for message generation.
        /// </summary>
        public AddressValue(GeoCoordinate location)
                : this()
        {
            // Only StreetFullText and Location are set here; every other string stays null and
            // IsVerified stays false. For example, latitude 12.5 and longitude -3.25 give "LAT:
            // <12.5> LONG: <-3.25>". The interpolation formats the numbers with the current
            // culture, so some cultures write a comma as the decimal separator.
            StreetFullText = FormatForStreetFullText(location);
            Location = location;
        }

        /// <summary>
        /// Every public constructor chains here with : this(), so the readonly lazy field always
        /// exists before IsPopulated can be read. A new constructor that skipped the chain would
        /// leave it null, and IsPopulated would throw.
        /// </summary>
        private AddressValue()
        {
            // The Lazy<bool> constructor that takes only a delegate is thread-safe, so concurrent
            // first reads run CalculateIsPopulated only once.
            _lazyIsPopulated = new Lazy<bool>(CalculateIsPopulated);
        }

        /// <summary>
        /// Caches whether this address has any populated value. This value is calculated on first-use.
        /// </summary>
        private readonly Lazy<bool> _lazyIsPopulated;

        /// <summary>
        /// Constructs an instance of <see cref="AddressValue"/> from a geo coordinate created by
        /// <see cref="ResponderLocation.ToGeoCoordinate"/>. Primarily used for message generation.
        /// </summary>
        public static AddressValue? FromLocation(GeoCoordinate? location)
        {
            // Returns null rather than a blank address when there is no coordinate, so callers can
            // tell "no location" apart from an address with empty fields.
            return location.HasValue ? new AddressValue(location.Value) : null;
        }

        /// <summary>
        /// Build the string that should be displayed to users after the location has been verified.
        /// </summary>
        public static string FormatForStreetFullText(GeoCoordinate location)
        {
            // Format the output string.
            return $"LAT: <{location.Latitude}> LONG: <{location.Longitude}>";
        }

        /// <summary>
        /// Gets the raw value that was inputted or returned by GIS.
        /// </summary>
        public string StreetFullText { get; }

        /// <summary>
        /// Gets the raw value that was inputted or returned by GIS.
        /// </summary>
        public string City { get; }

        /// <summary>
        /// Gets the raw value that was inputted or returned by GIS.
        /// </summary>
        public string State { get; }

        /// <summary>
        /// Gets the raw value that was inputted or returned by GIS.
        /// </summary>
        public string Zip { get; }

        /// <summary>
        /// Gets the raw value that was inputted or returned by GIS.
        /// </summary>
        public string LocationName { get; }

        /// <summary>
        /// Gets the raw value that was inputted or returned by GIS.
        /// </summary>
        public string LocationMark { get; }

        /// <summary>
        /// Gets a value indicating whether the value was verified by GIS.
        /// </summary>
        public bool IsVerified { get; }

        /// <summary>
        /// Gets the lat-long location associated with this address.
        /// </summary>
        public GeoCoordinate? Location { get; }

        /// <summary>
        /// Gets the geographic jurisdiction/district in which this address is located.
        /// </summary>
        public string Jurisdiction { get; }

        /// <summary>
        /// Gets the geographic beat in which this address is located.
        /// </summary>
        public string ReportingDistrict { get; }

        /// <summary>
        /// Gets the CAD Area Key in which this address is located.
        /// </summary>
        public string? CadAreaKey { get; }

        /// <summary>
        /// Gets the CAD Sector Key in which this address is located.
        /// </summary>
        public string? CadSectorKey { get; }

        /// <summary>
        /// Gets the CAD Beat Key in which this address is located.
        /// </summary>
        public string? CadBeatKey { get; }

        /// <summary>
        /// The first read computes and stores the result; later reads return the stored value
        /// without checking the properties again.
        /// </summary>
        public bool IsPopulated => _lazyIsPopulated.Value;

        /// <summary>
        /// Calculates the value of <see cref="IsPopulated" />.
        /// </summary>
        /// <remarks>
        /// All inputs are immutable, so the cached result stays valid.
        /// </remarks>
        private bool CalculateIsPopulated()
        {
            // IsVerified is not consulted, so an address that is only marked verified, with every
            // string empty and no Location, is not populated. The coordinate constructor always
            // yields true, because Location has a value.
            return !string.IsNullOrEmpty(StreetFullText) || !string.IsNullOrEmpty(City)
                                                         || !string.IsNullOrEmpty(State)
                                                         || !string.IsNullOrEmpty(Zip)
                                                         || !string.IsNullOrEmpty(LocationName)
                                                         || !string.IsNullOrEmpty(LocationMark)
                                                         || !string.IsNullOrEmpty(Jurisdiction)
                                                         || !string.IsNullOrEmpty(ReportingDistrict)
                                                         || !string.IsNullOrEmpty(CadAreaKey)
                                                         || !string.IsNullOrEmpty(CadSectorKey)
                                                         || !string.IsNullOrEmpty(CadBeatKey)
                                                         || Location != null;
        }

        /// <inheritdoc />
        public bool Equals(AddressValue? other)
        {
            // No == operator is defined for this class, so this is a reference comparison with
            // null, done before any field is read.
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // IsVerified is left out, so a verified address and an unverified one with the same
            // fields are equal. Nullable.Equals treats two missing coordinates as equal; otherwise
            // it compares the coordinates by value.
            return StreetFullText == other.StreetFullText && City == other.City
                                                            && State == other.State
                                                            && Zip == other.Zip
                                                            && LocationName == other.LocationName
                                                            && LocationMark == other.LocationMark
                                                            && ReportingDistrict == other.ReportingDistrict
                                                            && Jurisdiction == other.Jurisdiction
                                                            && CadAreaKey == other.CadAreaKey
                                                            && CadSectorKey == other.CadSectorKey
                                                            && CadBeatKey == other.CadBeatKey
                                                            && Nullable.Equals(Location, other.Location);
        }

        /// <inheritdoc />
        public override bool Equals(object? obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The runtime types must match exactly, so an instance of a derived type never equals
            // a base instance through this overload, even when all fields match.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((AddressValue) obj);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Only the first six strings and Location feed the hash. Equal objects still hash
            // alike, but addresses that differ only in jurisdiction, district or CAD keys share a
            // hash.
            return HashCode.Combine(
                StreetFullText,
                City,
                State,
                Zip,
                LocationName,
                LocationMark,
                Location);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // The parts come in the order name, street, city, state, zip. Jurisdiction, district,
            // CAD keys and coordinates are never shown.
            return TextUtil.ConcatenateWithSeparator(", ", LocationName, StreetFullText, City, State, Zip);
        }

        /// <summary>
        /// Creates a deep copy of this instance.
        /// </summary>
        public AddressValue Clone()
        {
            // The arguments follow the constructor's order, in which the beat key comes before the
            // sector key. The strings and the nullable coordinate are passed as they are, and the
            // new object starts with a fresh lazy cache.
            return new AddressValue(
                StreetFullText,
                City,
                State,
                Zip,
                LocationName,
                LocationMark,
                IsVerified,
                Location,
                Jurisdiction,
                ReportingDistrict,
                CadAreaKey,
                CadBeatKey,
                CadSectorKey
            );
        }
    }
}
