/*
 * Holds string settings for an incident's report number, full personnel list and closing time,
 * plus a nested MyUnit group. All are optional and stay null when their key is absent.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities
{
    public class CadIncidentCalculatedSpec
    {
        [JsonProperty("reportNumber", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ReportNumber { get; set; }

        [JsonProperty("allPersonnel", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string AllPersonnel { get; set; }

        /// <summary>
        /// Null when the "myUnit" key is absent or null, because Ignore skips null values on read
        /// as well as on write.
        /// </summary>
        [JsonProperty("myUnit", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CadIncidentMyUnitSpec MyUnit { get; set; }

        [JsonProperty("whenClosed", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string WhenClosed { get; set; }
    }
}
