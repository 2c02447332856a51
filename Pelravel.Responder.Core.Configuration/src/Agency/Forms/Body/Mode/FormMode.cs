/*
 * Modes a form field can take, with each EnumMember string as its JSON spelling; Required is
 * numbered 0 and is the enum's default value.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

public enum FormMode {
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
    Removed,
}
