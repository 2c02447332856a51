/*
 * Paginated layout: margins plus an explicit page width and height, where an omitted dimension is
 * left at 0.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.PageLayout;

public class PaginatedPageLayoutSpec : BasePageLayoutSpec
{
    public PaginatedPageLayoutSpec() : base(PageLayoutType.Paginated) { }

    [JsonProperty("width", Required = Required.DisallowNull)] 
    public double Width { get; set; }
    
    [JsonProperty("height", Required = Required.DisallowNull)] 
    public double Height { get; set; }
}
