/*
 * Base for workflow specs: each subclass passes its WorkflowType to the primary constructor, which
 * seeds a "type" property written as the enum name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow;

/// <summary>
/// Type keeps a setter, so a JSON "type" value overwrites the one the subclass passed in.
/// </summary>
public abstract class BaseWorkflowSpec(WorkflowType type) : IWorkflowSpec
{
    /// <summary>
    /// The form client workflow type.
    /// </summary>
    /// <example>
    /// "type": "Record"
    /// </example>
    [JsonProperty("type", Required = Required.DisallowNull)]
    [JsonConverter(typeof(StringEnumConverter))]
    public WorkflowType Type { get; set; } = type;
}
