/*
 * Root spec of a search input form, read from JSON with a required name, label, titles, fields and
 * destinations, plus an optional master entity and link condition. Titles and both collections are
 * initialised, so an instance built in code starts with non-null values.
 */
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Destination;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs
{
    public class SearchInputFormSpec : IIdentifiableSpec
    {
        public SearchInputFormSpec() { }

        [JsonProperty(PropertyName = "name", Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "label", Required = Required.Always)]
        public string Label { get; set; }

        /// <summary>
        /// Nullable, so a missing "masterEntity" stays null and is distinguishable from any enum
        /// value. It is omitted from output when null.
        /// </summary>
        [JsonProperty(PropertyName = "masterEntity", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MasterEntity? MasterEntity { get; set; }

        /// <summary>
        /// Required.Always means the JSON must contain a non-null "titles" object, even though the
        /// initializer supplies one for instances built in code.
        /// </summary>
        [JsonProperty(PropertyName = "titles", Required = Required.Always)]
        public SearchInputTitles Titles { get; set; } = new SearchInputTitles();

        /// <summary>
        /// The same non-null rule applies here. An empty array is accepted and gives a form with no
        /// fields.
        /// </summary>
        [JsonProperty(PropertyName = "fields", Required = Required.Always)]
        public ICollection<ISearchInputFieldSpec> Fields { get; set; } = new Collection<ISearchInputFieldSpec>();

        [JsonProperty(PropertyName = "destinations", Required = Required.Always)]
        public ICollection<IDestinationConfiguration> Destinations { get; set; } = new Collection<IDestinationConfiguration>();

        /// <summary>
        /// Defaults to FalseConditionSpec when the property is absent. With
        /// NullValueHandling.Ignore, an explicit null in the JSON also leaves that default in
        /// place.
        /// </summary>
        [JsonProperty(PropertyName = "linkToCurrentCadIncidentCondition", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public IConditionSpec LinkToCurrentCadIncidentCondition { get; set; } = new FalseConditionSpec();
    }
}
