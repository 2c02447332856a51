/*
 * Two small optional groups: a location made of a type string and an address spec, and a
 * path-plus-location pair that CadPersonSpec uses for its locations.
 */
using System;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities
{
    public class CadLocationSpec
    {
        [JsonProperty("type", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }

        [JsonProperty("address", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CadAddressSpec Address { get; set; }
    }

    /// <summary>
    /// Pairs a Path string with a single location. Either may be null, since neither key is
    /// required.
    /// </summary>
    public class CadLocationsSpec
    {
        [JsonProperty("path", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Path { get; set; }

        [JsonProperty("location", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CadLocationSpec Location { get; set; }
    }
}
