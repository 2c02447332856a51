/*
 * Holds, as one optional string per part, where each piece of an address sits in dispatch-system
 * data, and turns that set into an address binding. A missing or null JSON value leaves a property
 * null, and null properties are left out when the spec is written back. CreateBinding copies each
 * string into the binding's matching path property.
 */
using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities
{
    public class CadAddressSpec
    {
        [JsonProperty("fullText", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string FullText { get; set; }

        [JsonProperty("city", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string City { get; set; }

        [JsonProperty("state", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string State { get; set; }

        [JsonProperty("zip", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Zip { get; set; }

        [JsonProperty("latitude", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Latitude { get; set; }

        [JsonProperty("longitude", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Longitude { get; set; }

        [JsonProperty("commonPlace", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string CommonPlace { get; set; }

        /// <summary>
        /// Optional nested group. When it is absent, the area, sector and beat key paths of the
        /// binding all come out null.
        /// </summary>
        [JsonProperty("jurisdiction", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CadJurisdictionSpec Jurisdiction { get; set; }

        /// <summary>
        /// Builds a fresh binding on every call. Example: FullText "location.street" becomes
        /// StreetFullTextPath "location.street", and with Jurisdiction null the Area, Sector and
        /// Beat key paths stay null.
        /// </summary>
        public AddressPrimitiveBinding CreateBinding()
        {
            return new AddressPrimitiveBinding()
            {
                StreetFullTextPath = FullText,
                CityPath = City,
                StatePath = State,
                ZipPath = Zip,
                LatitudePath = Latitude,
                LongitudePath = Longitude,
                CadAreaKeyPath = Jurisdiction?.Area,
                CadSectorKeyPath = Jurisdiction?.Sector,
                CadBeatKeyPath = Jurisdiction?.Beat
            };
        }
    }
}
