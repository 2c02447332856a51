/*
 * JSON shape of an address field type. Every property is Required.Always, so Json.NET rejects
 * input that lacks any of them, and the three enums are read and written by name through
 * StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl
{
    public class AddressFieldTypeSpec : IAddressFieldTypeSpec
    {
        /// <summary>
        /// Unlike the sibling specs, Type has no initializer, so an instance built in code holds
        /// the enum's default value until it is set.
        /// </summary>
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public FieldTypeType Type { get; set; }

        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty("copyable", Required = Required.Always)]
        public bool Copyable { get; set; }

        [JsonProperty("proximity", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public AddressFieldTypeProximity Proximity { get; set; }

        [JsonProperty("lookupType", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public LookupType LookupType { get; set; }

        [JsonProperty("lookupBoundaries", Required = Required.Always)]
        public bool LookupBoundaries { get; set; }
    } 
}
