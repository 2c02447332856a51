/*
 * JSON model that pairs a list item mode with an optional list of completeness stages. Both the
 * value and the stages are written as enum names, and value must be present.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

public class BlockingListItemMode
{
    public BlockingListItemMode()
    {
    }

    public BlockingListItemMode(ListItemMode value)
    {
        Value = value;
    }

    /// <summary>
    /// Stays null when blocksOnly is absent, and is omitted on output when null.
    /// </summary>
    [JsonProperty("blocksOnly", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore, ItemConverterType = typeof(StringEnumConverter))]
    public ICollection<CompletenessStage>? BlocksOnly { get; set; }

    [JsonProperty("value", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public ListItemMode Value { get; set;}
}
