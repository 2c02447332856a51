/*
 * Two optional strings for the dispatch spec's PrimaryUnit, call sign and assigned personnel. Each
 * stays null when its key is missing, and nulls are left out on write.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities
{
    public class CadIncidentPrimaryUnitSpec
    {
        [JsonProperty("callSign", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string CallSign { get; set; }

        [JsonProperty("assignedPersonnel", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string AssignedPersonnel { get; set; }
    }
}
