/*
 * The four page margins of a print layout. An omitted side is read as 0, because DisallowNull
 * rejects only an explicit null.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.PageLayout;

public class PageMarginsSpec
{
    [JsonProperty("top", Required = Required.DisallowNull)]
    public double Top { get; set; }

    [JsonProperty("bottom", Required = Required.DisallowNull)]
    public double Bottom { get; set; }

    [JsonProperty("left", Required = Required.DisallowNull)]
    public double Left { get; set; }

    [JsonProperty("right", Required = Required.DisallowNull)]
    public double Right { get; set; }
}
