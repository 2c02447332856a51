/*
 * Lists vehicle fields for mapping dispatch data: license plate details, VIN, year, make, model,
 * style, two colors and owner, each an optional string. A missing or null key leaves a property
 * null, and null properties are omitted when the spec is serialized, so no field depends on
 * another.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities
{
    public class CadVehicleSpec
    {
        [JsonProperty("licensePlate", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string LicensePlate { get; set; }

        [JsonProperty("licenseState", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string LicenseState { get; set; }

        [JsonProperty("licenseType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string LicenseType { get; set; }

        /// <summary>
        /// The expiration date is a string, so its format is not parsed or checked when the spec is
        /// read.
        /// </summary>
        [JsonProperty("licenseExpirationDate", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string LicenseExpirationDate { get; set; }

        [JsonProperty("vin", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Vin { get; set; }

        /// <summary>
        /// Year is a string, so no numeric range is enforced here.
        /// </summary>
        [JsonProperty("year", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Year { get; set; }

        [JsonProperty("make", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Make { get; set; }

        [JsonProperty("model", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Model { get; set; }

        [JsonProperty("style", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Style { get; set; }

        /// <summary>
        /// Primary and secondary colors are independent optional keys; either can be set without
        /// the other.
        /// </summary>
        [JsonProperty("primaryColor", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string PrimaryColor { get; set; }

        [JsonProperty("secondaryColor", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string SecondaryColor { get; set; }

        [JsonProperty("owner", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Owner { get; set; }
    }
}
