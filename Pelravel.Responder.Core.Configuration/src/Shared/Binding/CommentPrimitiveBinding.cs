/*
 * Extends the simple field-path binding with optional priority and entered-time paths, both
 * serialized as null when unset.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding
{
    public class CommentPrimitiveBinding : SimplePrimitiveBinding, ICommentPrimitiveBinding
    {
        [JsonProperty("isPriorityPath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string IsPriorityPath { get; set; }

        [JsonProperty("whenEnteredPath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string WhenEnteredPath { get; set; }
    }
}
