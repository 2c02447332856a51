/*
 * Search input modes, with the same members, strings and numbers as FormMode, so a value converts
 * between the two enums by number.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs;

public enum SearchInputMode {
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
