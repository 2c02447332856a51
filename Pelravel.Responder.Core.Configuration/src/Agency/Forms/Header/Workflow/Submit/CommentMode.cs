/*
 * Comment rules at submission, with fixed numbers; Optional is 0, so it is the value an unset
 * field holds.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;

public enum CommentMode {
    [EnumMember(Value = "optional")]
    Optional = 0,
    [EnumMember(Value = "required")]
    Required = 1,
    [EnumMember(Value = "prohibited")]
    Prohibited = 2,
}
