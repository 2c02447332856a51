/*
 * Base for PDF page layouts: subclasses fix the layout type, and every layout carries page
 * margins.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.PageLayout;

public abstract class BasePageLayoutSpec(PageLayoutType layoutType) : IPageLayoutSpec
{
    /// <summary>
    /// With no setter, LayoutType is fixed by the subclass constructor, and a JSON "type" value is
    /// not written back into it.
    /// </summary>
    [JsonProperty("type", Required = Required.DisallowNull)]
    [JsonConverter(typeof(StringEnumConverter))]
    public PageLayoutType LayoutType { get; } = layoutType;
    
    [JsonProperty("margins", Required = Required.DisallowNull)]
    public PageMarginsSpec Margins { get; set; } = null!;
}
