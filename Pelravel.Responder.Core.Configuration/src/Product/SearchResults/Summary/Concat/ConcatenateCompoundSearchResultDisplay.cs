/*
 * Says how a compound summary field is joined for display: a required display type and a list of
 * components, which starts empty so a new instance never holds a null list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat
{
    public class ConcatenateCompoundSearchResultDisplay
    {
        [JsonProperty("displayType", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConcatenateCompoundSearchResultDisplayDisplayType DisplayType { get; set; }

        [JsonProperty("components", Required = Required.Always)]
        public ICollection<IConcatenateDisplayComponent> Components { get; set; } = new Collection<IConcatenateDisplayComponent>();

    }
}
