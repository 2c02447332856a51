/*
 * Describes the dispatch part of an incident: the agency alias, the priority and four first-unit
 * times as strings, with nested groups for nature, location and primary unit. Every member is
 * optional. Absent or null keys leave the property null, and null properties are omitted when
 * serialized.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities
{
    public class CadIncidentDispatchSpec
    {
        [JsonProperty("agencyAlias", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string AgencyAlias { get; set; }

        /// <summary>
        /// Nested pair of nature and modifying-circumstance strings; null when not configured.
        /// </summary>
        [JsonProperty("nature", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CadIncidentNatureSpec Nature { get; set; }

        [JsonProperty("priority", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Priority { get; set; }

        /// <summary>
        /// Reaches an address through CadLocationSpec, whose address spec can build an address
        /// binding.
        /// </summary>
        [JsonProperty("location", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CadLocationSpec Location { get; set; }

        /// <summary>
        /// The four first-unit times are kept as plain strings, so no date parsing or checking
        /// happens when the spec is read.
        /// </summary>
        [JsonProperty("whenFirstUnitArrived", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string WhenFirstUnitArrived { get; set; }

        [JsonProperty("whenFirstUnitEnrouted", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string WhenFirstUnitEnrouted { get; set; }

        [JsonProperty("whenFirstUnitDispatched", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string WhenFirstUnitDispatched { get; set; }

        [JsonProperty("whenFirstUnitAssigned", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string WhenFirstUnitAssigned { get; set; }

        [JsonProperty("primaryUnit", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CadIncidentPrimaryUnitSpec PrimaryUnit { get; set; }
    }

}
