/*
 * Pairs a form mode value with an optional list of completeness stages that limits where it
 * blocks. Configuration JSON fills it through the parameterless constructor, while code can build
 * one directly from a FormMode.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

public class BlockingFormMode
{
    /// <summary>
    /// Used by Newtonsoft; Value keeps FormMode's zero value until a "value" key is read.
    /// </summary>
    public BlockingFormMode() { }

    /// <summary>
    /// Leaves BlocksOnly null, which the property's doc reads as having no stage limit.
    /// </summary>
    public BlockingFormMode(FormMode value)
    {
        Value = value;
    }

    /// <summary>
    /// If not null, this mode is only overridden up to this CompletenessStage, e.g. a form cannot submit offline until everything is validated/submittable
    /// </summary>
    /// <example>
    /// "blocksOnly": [ "Submittable" ]
    /// </example>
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
    public FormMode Value { get; set; }
}
