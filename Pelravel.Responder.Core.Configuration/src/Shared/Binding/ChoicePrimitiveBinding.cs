/*
 * Holds the two optional paths of a choice field, the field path and the code binding, each
 * written as null when unset.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding
{
    public class ChoicePrimitiveBinding : IChoicePrimitiveBinding
    {
        [JsonProperty("fieldPath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string FieldPath { get; set; }

        [JsonProperty("codeBinding", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string CodeBinding { get; set; }
    }
}
