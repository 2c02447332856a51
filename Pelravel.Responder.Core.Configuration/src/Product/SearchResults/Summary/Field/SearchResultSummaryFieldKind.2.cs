/*
 * Kinds of summary field with camelCase wire names. Compound comes first with value 0, so it is
 * the default, and the others follow in order up to 9.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field;

using System.Runtime.Serialization;

public enum SearchResultSummaryFieldKind
{
    [EnumMember(Value = "compound")]
    Compound,

    [EnumMember(Value = "choice")]
    Choice,

    [EnumMember(Value = "date")]
    Date,

    [EnumMember(Value = "integer")]
    Integer,

    [EnumMember(Value = "real")]
    Real,

    [EnumMember(Value = "measurement")]
    Measurement,

    [EnumMember(Value = "text")]
    Text,

    [EnumMember(Value = "time")]
    Time,

    [EnumMember(Value = "timestamp")]
    Timestamp,

    [EnumMember(Value = "yearMonth")]
    YearMonth
}
