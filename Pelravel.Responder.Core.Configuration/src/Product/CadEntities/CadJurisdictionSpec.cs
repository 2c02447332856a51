/*
 * Area, sector and beat strings for a jurisdiction. CadAddressSpec.CreateBinding copies them into
 * the binding's area, sector and beat key paths, and each one is null when its key is absent.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities
{
    public class CadJurisdictionSpec
    {
        [JsonProperty("area", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Area { get; set; }

        [JsonProperty("sector", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Sector { get; set; }

        [JsonProperty("beat", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Beat { get; set; }
    }
}
