/*
 * Search input field kinds; each string is one of the discriminators that ISearchInputFieldSpec
 * maps, in the same order. Adding a kind means adding a member here and a subtype line there.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field;

public enum SearchInputFieldKind {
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
    Record,
}
