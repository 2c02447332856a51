/*
 * Holds optional latitude and longitude paths for a location field. Unlike the address binding, it
 * has no other components. Both are written as null when unset.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding
{
    public class LocationPrimitiveBinding : ILocationPrimitiveBinding
    {
        [JsonProperty("latitudePath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string LatitudePath { get; set; }

        [JsonProperty("longitudePath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string LongitudePath { get; set; }
    }
}
