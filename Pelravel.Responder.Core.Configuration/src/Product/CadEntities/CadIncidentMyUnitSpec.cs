/*
 * Two optional strings for the MyUnit group, call sign and partner personnel. A missing or null
 * key leaves the property null, and nulls are skipped when written.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities
{
    public class CadIncidentMyUnitSpec
    {
        [JsonProperty("callSign", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string CallSign { get; set; }

        [JsonProperty("partnerPersonnel", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string PartnerPersonnel { get; set; }
    }
}
