/*
 * Defines the "image" kind of search result, which SearchResultSpec's discriminator selects; it
 * adds two required JsonBinding values, one for the image and one for its caption.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults
{
    public class ImageSearchResultSpec : SearchResultSpec
    {
        [JsonProperty("imageBinding", Required = Required.Always)]
        public JsonBinding ImageBinding { get; set; }

        [JsonProperty("captionBinding", Required = Required.Always)]
        public JsonBinding CaptionBinding { get; set; }
    }
}
