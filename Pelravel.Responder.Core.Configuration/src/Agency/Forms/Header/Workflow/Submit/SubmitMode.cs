/*
 * Whether submission is needed, with explicit numbers; Optional is 0 and is the default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;

public enum SubmitMode {
    [EnumMember(Value = "optional")]
    Optional = 0,
    [EnumMember(Value = "required")]
    Required = 1,
}
