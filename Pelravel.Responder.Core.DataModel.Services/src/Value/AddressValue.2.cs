/*
 * Holds a street address with optional coordinates and CAD area, sector and beat keys, and decides
 * whether any part of it is filled in. Values are set once by a constructor, which lets
 * IsPopulated be computed lazily and cached. Equality compares every text field and the location
 * but not IsVerified.
 */
using System;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Value
{
    public class AddressValue : IEquatable<AddressValue>
    {
        /// <summary>
        /// Created in the private constructor that every public one chains to, before the
        /// properties are assigned. The calculation runs only on the first read of IsPopulated, by
        /// which time they are set.
        /// </summary>
        private readonly Lazy<bool> _lazyIsPopulated;

        public AddressValue(string streetFullText, string city, string state, string zip, string locationName, 
            string locationMark, bool isVerified, GeoCoordinate? location, string jurisdiction, 
            string reportingDistrict, string cadAreaKey = null, string cadBeatKey = null, string cadSectorKey = null)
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
        /// Builds a coordinate-only address whose street text is generated. For example, latitude
        /// 12.5 and longitude -3.25 give "LAT: &lt;12.5&gt; LONG: &lt;-3.25&gt;".
        /// </summary>
        public AddressValue(GeoCoordinate location) : this()
        {
            StreetFullText = FormatForStreetFullText(location);
            Location = location;
        }

        private AddressValue()
        {
            _lazyIsPopulated = new(CalculateIsPopulated);
        }

        /// <summary>
        /// Returns null rather than an empty address when no coordinate is given.
        /// </summary>
        public static AddressValue FromLocation(GeoCoordinate? location)
        {
            return location == null ? null : new(location.Value);
        }

        public static string FormatForStreetFullText(GeoCoordinate location)
        {
            // Numbers are formatted with the current culture, as string interpolation does.
            return $"LAT: <{location.Latitude}> LONG: <{location.Longitude}>";
        }

        public string StreetFullText { get; }

        public string City { get; }

        public string State { get; }

        public string Zip { get; }

        public string LocationName { get; }

        public string LocationMark { get; }

        public bool IsVerified { get; }

        public GeoCoordinate? Location { get; }

        public string Jurisdiction { get; }

        public string ReportingDistrict { get; }

        public string CadAreaKey{ get; }

        public string CadSectorKey { get; }

        public string CadBeatKey { get; }

        public bool IsPopulated => _lazyIsPopulated.Value;

        /// <summary>
        /// True when any text field is non-empty or a location exists. IsVerified alone does not
        /// count, so a verified address with nothing else reports false.
        /// </summary>
        private bool CalculateIsPopulated()
        {
            return !string.IsNullOrEmpty(StreetFullText)
                || !string.IsNullOrEmpty(City)
                || !string.IsNullOrEmpty(State)
                || !string.IsNullOrEmpty(Zip)
                || !string.IsNullOrEmpty(LocationName)
                || !string.IsNullOrEmpty(LocationMark)
                || !string.IsNullOrEmpty(Jurisdiction)
                || !string.IsNullOrEmpty(ReportingDistrict)
                || !string.IsNullOrEmpty(CadAreaKey)
                || !string.IsNullOrEmpty(CadSectorKey)
                || !string.IsNullOrEmpty( CadBeatKey)
                || Location.HasValue;
           
        }

        public bool Equals(AddressValue other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return StreetFullText == other.StreetFullText
                && City == other.City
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

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type match is required, so an instance of a derived type never equals this
            // one.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((AddressValue) obj);
        }

        public override int GetHashCode()
        {
            // Hashes only a subset of the compared fields. Equal addresses still hash alike
            // because every hashed field is also part of Equals.
            return HashCode.Combine(StreetFullText, City, State, Zip, LocationName, LocationMark, Location);
        }

        public override string ToString()
        {
            return TextUtil.ConcatenateWithSeparator(", ", LocationName, StreetFullText, City, State, Zip);
        }

        /// <summary>
        /// Copies every property into a new instance, including IsVerified and the CAD keys, which
        /// are passed in constructor order (area, beat, sector).
        /// </summary>
        public AddressValue Clone()
        {
            return new (StreetFullText, City, State, Zip, LocationName, LocationMark, IsVerified, Location, 
                Jurisdiction, ReportingDistrict, CadAreaKey, CadBeatKey, CadSectorKey);
        }
    }
}
