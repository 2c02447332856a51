/*
 * Modes for a search input field, the same six names used by FormMode. default(SearchInputMode) is
 * Required.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs;

using System.Runtime.Serialization;

public enum SearchInputMode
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
