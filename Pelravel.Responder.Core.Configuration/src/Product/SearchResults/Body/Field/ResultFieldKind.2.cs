/*
 * Search result field kinds. Their strings match the "kind" keys in IResultFieldSpec, and the
 * members are numbered 0 to 15 in declaration order, so inserting a member shifts the numbers of
 * all those after it.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field;

using System.Runtime.Serialization;

public enum ResultFieldKind
{
    [EnumMember(Value = "address")]
    Address,

    [EnumMember(Value = "boolean")]
    Boolean,

    [EnumMember(Value = "choice")]
    Choice,

    [EnumMember(Value = "date")]
    Date,

    [EnumMember(Value = "integer")]
    Integer,

    [EnumMember(Value = "location")]
    Location,

    [EnumMember(Value = "measurement")]
    Measurement,

    [EnumMember(Value = "multiselectChoice")]
    MultiselectChoice,

    [EnumMember(Value = "multiselectText")]
    MultiselectText,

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

    [EnumMember(Value = "list")]
    List
}
