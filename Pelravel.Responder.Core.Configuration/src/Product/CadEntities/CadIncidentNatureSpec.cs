/*
 * Two optional strings, nature and modifying circumstance, nested under the dispatch spec's
 * Nature. Absent keys leave them null, and null values are not serialized.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities
{
    public class CadIncidentNatureSpec
    {
        [JsonProperty("nature", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Nature { get; set; }

        [JsonProperty("modifyingCircumstance", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ModifyingCircumstance { get; set; }
    }
}
