/*
 * Lists the person fields the app can fill from dispatch data, each given as one optional string:
 * name parts, birth date, gender, license, physical description, race and callback number, plus a
 * nested locations group. When a key is missing or null in the JSON, the property stays null.
 * Nulls are left out on serialization, so a saved spec holds only the fields that were set.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities
{
    public class CadPersonSpec
    {
        [JsonProperty("firstName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string FirstName { get; set; }

        [JsonProperty("middleName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string MiddleName { get; set; }

        [JsonProperty("lastName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string LastName { get; set; }

        [JsonProperty("suffix", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Suffix { get; set; }

        /// <summary>
        /// Held as a string like every other field here, so no date format is checked when the spec
        /// is read.
        /// </summary>
        [JsonProperty("dateOfBirth", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string DateOfBirth { get; set; }

        [JsonProperty("gender", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Gender { get; set; }

        /// <summary>
        /// License number and state are separate keys; setting one does not require the other.
        /// </summary>
        [JsonProperty("driverLicenseNumber", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string DriverLicenseNumber { get; set; }

        [JsonProperty("driverLicenseState", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string DriverLicenseState { get; set; }

        /// <summary>
        /// Height, weight and build are strings too, so units and formats are not checked here.
        /// </summary>
        [JsonProperty("height", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Height { get; set; }

        [JsonProperty("weight", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Weight { get; set; }

        [JsonProperty("build", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Build { get; set; }

        [JsonProperty("hairColor", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string HairColor { get; set; }

        [JsonProperty("eyeColor", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string EyeColor { get; set; }

        /// <summary>
        /// The only nested member. It holds one Path and one CadLocationSpec, whose address can
        /// build an address binding.
        /// </summary>
        [JsonProperty("locations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CadLocationsSpec Locations { get; set; }

        [JsonProperty("race", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Race { get; set; }

        [JsonProperty("callbackNumber", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string CallbackNumber { get; set; }
    }
}
