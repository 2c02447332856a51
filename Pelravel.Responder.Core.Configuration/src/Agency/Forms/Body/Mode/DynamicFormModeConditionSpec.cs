/*
 * Pairs a condition spec with a blocking form mode, read from JSON by Newtonsoft.Json.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

public class DynamicFormModeConditionSpec
{
    public DynamicFormModeConditionSpec()
    { }

    /// <summary>
    /// Required.Always makes Json.NET throw if "condition" is missing or null.
    /// </summary>
    [JsonProperty("condition", Required = Required.Always)]
    public IConditionSpec? ConditionSpec { get; set; }

    [JsonProperty("mode", Required = Required.Always)]
    public BlockingFormMode? Mode { get; set; }
}
