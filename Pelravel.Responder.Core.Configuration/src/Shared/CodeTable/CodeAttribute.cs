/*
 * A name-value pair on a code. Code looks attributes up by name, case-sensitively or not, and
 * returns the first match.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable
{
    public class CodeAttribute
    {
        [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string Name { get; set; }

        [JsonProperty("value", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string Value { get; set; }
    }
}
