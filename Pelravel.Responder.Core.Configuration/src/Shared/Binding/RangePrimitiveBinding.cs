/*
 * Binds a range field to an exact-or-minimum path and an optional maximum path, both written as
 * null when unset.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding
{
    public class RangePrimitiveBinding : IRangePrimitiveBinding
    {
        [JsonProperty("exactOrMinPath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string ExactOrMinPath { get; set; }

        [JsonProperty("maxPath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string MaxPath { get; set; }

        public bool HasMaxPath()
        {
            // A whitespace-only path counts as absent, the same as null or empty.
            return !string.IsNullOrWhiteSpace(MaxPath);
        }
    }
}
