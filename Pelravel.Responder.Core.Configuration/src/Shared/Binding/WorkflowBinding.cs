/*
 * Names one workflow binding item, which must be present and is read and written by its enum name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding
{
    public class WorkflowBinding
    {
        [JsonProperty("item", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public WorkflowBindingItem Item { get; set; }
    }
}
