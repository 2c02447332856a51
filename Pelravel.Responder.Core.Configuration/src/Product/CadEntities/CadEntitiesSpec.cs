/*
 * Top-level group holding the incident, person and vehicle field specs side by side. Each one is
 * optional, so a missing JSON key leaves that section null, and callers must check it before use.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities
{
    public class CadEntitiesSpec
    {
        [JsonProperty("incident", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CadIncidentSpec Incident { get; set; }

        [JsonProperty("person", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CadPersonSpec Person { get; set; }

        [JsonProperty("vehicle", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CadVehicleSpec Vehicle { get; set; }
    }
}
