/*
 * List item modes; Optional is numbered 2, leaving 1 unused, unlike in FormMode.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

public enum ListItemMode {
    [EnumMember(Value = "required")]
    Required,
    [EnumMember(Value = "optional")]
    Optional = 2,
}
