/*
 * Base for submit specs: subclasses fix the SubmitType through the primary constructor, and every
 * spec also carries a submit mode.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;

/// <summary>
/// DisallowNull rejects only an explicit null, so an omitted "mode" leaves Mode at SubmitMode's
/// zero value.
/// </summary>
public abstract class BaseSubmitSpec(SubmitType type) : ISubmitSpec
{
    /// <summary>
    /// The form client submit type.
    /// </summary>
    /// <example>
    /// "type": "Online"/"Offline"
    /// </example>
    [JsonProperty("type", Required = Required.DisallowNull)]
    [JsonConverter(typeof(StringEnumConverter))]
    public SubmitType Type { get; set; } = type;

    /// <summary>
    /// The form client submit mode.
    /// </summary>
    /// <example>
    /// "mode": "Validate"/"Preview"/"Download"/"Submit"
    /// </example> 
    [JsonProperty("mode", Required = Required.DisallowNull)]
    public SubmitMode Mode { get; set; }
}
