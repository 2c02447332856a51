/*
 * Pool kinds, whose strings are also the JSON discriminators for IPool; Static is 0.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue.Serial;

public enum PoolType {
    [EnumMember(Value = "static")]
    Static,
    [EnumMember(Value = "choose")]
    Choose,
}
