/*
 * Lists the modes a form field can take, each with its camelCase wire name. default(FormMode) is
 * Required, value 0.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

using System.Runtime.Serialization;

public enum FormMode
{
    [EnumMember(Value = "required")]
    Required,

    [EnumMember(Value = "optional")]
    Optional,

    [EnumMember(Value = "readOnly")]
    ReadOnly,

    [EnumMember(Value = "hidden")]
    Hidden,

    [EnumMember(Value = "valueOnly")]
    ValueOnly,

    [EnumMember(Value = "removed")]
    Removed
}
