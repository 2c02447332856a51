/*
 * Continuous layout: margins plus a fixed page width, with no page height.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.PageLayout;

public class ContinuousPageLayoutSpec : BasePageLayoutSpec
{
    public ContinuousPageLayoutSpec() : base(PageLayoutType.Continuous) { }
    
    [JsonProperty("width", Required = Required.DisallowNull)]
    public double Width { get; set; }
}
