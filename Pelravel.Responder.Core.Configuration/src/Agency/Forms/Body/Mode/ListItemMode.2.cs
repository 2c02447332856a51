/*
 * Required is 0 and Optional is 2; no member has value 1.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

using System.Runtime.Serialization;

public enum ListItemMode
{
    [EnumMember(Value = "required")]
    Required = 0,

    [EnumMember(Value = "optional")]
    Optional = 2
}
