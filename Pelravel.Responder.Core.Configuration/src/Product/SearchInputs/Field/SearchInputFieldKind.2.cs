/*
 * Search input field kinds. Their EnumMember strings match the "kind" keys in
 * ISearchInputFieldSpec one for one, and the members are numbered 0 to 10 in declaration order, so
 * inserting a member shifts the numbers of those after it.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field;

using System.Runtime.Serialization;

public enum SearchInputFieldKind
{
    [EnumMember(Value = "boolean")]
    Boolean,

    [EnumMember(Value = "choice")]
    Choice,

    [EnumMember(Value = "date")]
    Date,

    [EnumMember(Value = "dependentChoice")]
    DependentChoice,

    [EnumMember(Value = "integer")]
    Integer,

    [EnumMember(Value = "real")]
    Real,

    [EnumMember(Value = "text")]
    Text,

    [EnumMember(Value = "time")]
    Time,

    [EnumMember(Value = "timestamp")]
    Timestamp,

    [EnumMember(Value = "yearMonth")]
    YearMonth,

    [EnumMember(Value = "record")]
    Record
}
