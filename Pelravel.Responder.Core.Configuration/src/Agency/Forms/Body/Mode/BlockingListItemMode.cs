/*
 * The list-item counterpart of BlockingFormMode: a ListItemMode value plus optional completeness
 * stages, with the same JSON keys and the same two ways to construct it.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

public class BlockingListItemMode
{
    /// <summary>
    /// Used for deserialization. An omitted "value" leaves ListItemMode's zero value, because
    /// DisallowNull rejects only an explicit null.
    /// </summary>
    public BlockingListItemMode() { }

    /// <summary>
    /// Modes built in code get a null BlocksOnly. The StringEnumConverter on its items means JSON
    /// lists stages by name.
    /// </summary>
    public BlockingListItemMode(ListItemMode value)
    {
        Value = value;
    }

    /// <summary>
    /// If not null, this mode is only overridden up to this CompletenessStage, e.g. a form cannot submit offline until everything is validated/submittable
    /// </summary>
    [JsonProperty("blocksOnly", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore, ItemConverterType = typeof(StringEnumConverter))]
    public ICollection<CompletenessStage>? BlocksOnly { get; set; }

    /// <summary>
    /// The minimum level of readiness/completeness required for the mode.
    /// </summary>
    /// <example>
    /// "value": "Optional"/"Mandatory"
    /// </example>
    [JsonProperty("value", Required = Required.DisallowNull)]
    [JsonConverter(typeof(StringEnumConverter))]
    public ListItemMode Value { get; set; }
}
