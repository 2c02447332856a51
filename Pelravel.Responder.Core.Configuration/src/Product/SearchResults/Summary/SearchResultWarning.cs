/*
 * Warning on a search result reached through a required data binding, created up front so a new
 * instance never has a null binding.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary
{
    public class SearchResultWarning
    {
        [JsonProperty("dataBinding", Required = Required.Always)]
        public SearchResultWarningBinding DataBinding { get; set; } = new SearchResultWarningBinding();
    }
}
