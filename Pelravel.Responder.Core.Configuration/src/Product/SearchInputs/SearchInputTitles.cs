/*
 * Holds the titles of a search input form. "timeline" must be present and non-null in the JSON.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs
{
    public class SearchInputTitles
    {
        [JsonProperty(PropertyName = "timeline", Required = Required.Always)]
        public ITitleSpec Timeline { get; set; }
    }
}
