/*
 * Maps each part of an address onto a path string. The parts are latitude, longitude, location
 * name, street text, city, state, zip, location mark, verified, jurisdiction and reporting
 * district. Every serialized path is optional on read and is written as null when unset.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding
{
    public class AddressPrimitiveBinding : IAddressPrimitiveBinding
    {
        /// <summary>
        /// Unset paths stay null, and AllPaths yields them as nulls, so callers see one entry per
        /// serialized path whether it is configured or not.
        /// </summary>
        [JsonProperty("latitudePath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string LatitudePath { get; set; }

        [JsonProperty("longitudePath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string LongitudePath { get; set; }

        [JsonProperty("locationNamePath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string LocationNamePath { get; set; }

        [JsonProperty("streetFullTextPath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string StreetFullTextPath { get; set; }

        [JsonProperty("cityPath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string CityPath { get; set; }

        [JsonProperty("statePath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string StatePath { get; set; }

        [JsonProperty("zipPath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string ZipPath { get; set; }

        [JsonProperty("locationMarkPath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string LocationMarkPath { get; set; }

        [JsonProperty("verifiedPath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string VerifiedPath { get; set; }

        [JsonProperty("jurisdictionPath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string JurisdictionPath { get; set; }

        [JsonProperty("reportingDistrictPath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string ReportingDistrictPath { get; set; }

        /// <summary>
        /// The three Cad key paths are ignored by JSON, so they must be assigned in code. AllPaths
        /// also leaves them out.
        /// </summary>
        [JsonIgnore]
        public string CadAreaKeyPath { get; set; }

        [JsonIgnore]
        public string CadSectorKeyPath { get; set; }

        [JsonIgnore]
        public string CadBeatKeyPath { get; set; }
    }
}
