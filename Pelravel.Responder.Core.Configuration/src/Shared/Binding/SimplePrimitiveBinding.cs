/*
 * Binds a field to one optional path string. Other bindings, such as the comment binding, extend
 * it.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding
{
    public class SimplePrimitiveBinding : ISimplePrimitiveBinding
    {
        [JsonProperty("fieldPath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string FieldPath { get; set; }
    }
}
