/*
 * Pairs a required list JSON binding with a required item binding. Both start as empty JsonBinding
 * instances rather than null.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding
{
    public class SearchResultWarningBinding
    {
        [JsonProperty("list", Required = Required.Always)]
        public JsonBinding List { get; set; } = new JsonBinding();

        [JsonProperty("item", Required = Required.Always)]
        public JsonBinding Item { get; set; } = new JsonBinding();
    }
}
