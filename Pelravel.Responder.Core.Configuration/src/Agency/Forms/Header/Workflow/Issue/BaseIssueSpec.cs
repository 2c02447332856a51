/*
 * Base for issue specs, which say what a completed form produces. Each subclass fixes its
 * IssueType through the primary constructor.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue;

/// <summary>
/// Type keeps a setter, so a JSON "type" value overwrites the constructor's choice.
/// </summary>
public abstract class BaseIssueSpec(IssueType type) : IIssueSpec
{
    /// <summary>
    /// The form client issue type.
    /// </summary>
    /// <example>
    /// "type": "Ticket"/"VictimReceipt"
    /// </example>
    [JsonProperty("type", Required = Required.DisallowNull)]
    [JsonConverter(typeof(StringEnumConverter))]
    public IssueType Type { get; set; } = type;
}
