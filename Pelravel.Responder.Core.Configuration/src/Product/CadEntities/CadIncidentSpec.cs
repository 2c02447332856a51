/*
 * Root spec for incident fields: alias and creation time as strings, with dispatch and calculated
 * details in nested groups. Any of them may be null after reading, because none is required.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities
{
    public class CadIncidentSpec
    {
        [JsonProperty("alias", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Alias { get; set; }

        [JsonProperty("whenCreated", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string WhenCreated { get; set; }

        [JsonProperty("dispatch", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CadIncidentDispatchSpec Dispatch { get; set; }

        /// <summary>
        /// Separate from Dispatch. Both are independent optional groups, so one can be present
        /// while the other is null.
        /// </summary>
        [JsonProperty("calculated", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CadIncidentCalculatedSpec Calculated { get; set; }
    }
}
