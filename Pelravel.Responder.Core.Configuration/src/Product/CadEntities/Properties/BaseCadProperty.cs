/*
 * Reads a CAD property from JSON, using its "kind" value to pick the choice, date or text
 * subclass. Each subclass carries a required name and entity binding.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities.Properties
{
    [JsonConverter(typeof(JsonSubtypes), "kind")]
    [JsonSubtypes.KnownSubType(typeof(ChoiceCadProperty), "choice")]
    [JsonSubtypes.KnownSubType(typeof(DateCadProperty), "date")]
    [JsonSubtypes.KnownSubType(typeof(TextCadProperty), "text")]
    public class BaseCadProperty
    {
        /// <summary>
        /// Required.Always: reading throws when "name" or "entityBinding" is missing or null.
        /// </summary>
        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty("entityBinding", Required = Required.Always)]
        public JsonBinding EntityBinding { get; set; }
    }
}
