/*
 * Lists the field kinds a search-result summary may use: one "compound" kind plus nine primitive
 * kinds. This is a narrower set than the result body allows, with no address, boolean, location,
 * multiselect, record or list kinds.
 */
using System.Runtime.Serialization;

#pragma warning disable SA1602 // Suppression of SA1602 - warning of missing xml-doc enum constants is not required, as there are actually lots of self-explanatory constants without docs.

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field;

/// <summary>
/// Compound is member 0, so it is the enum's default value.
/// </summary>
public enum SearchResultSummaryFieldKind
{
	[EnumMember(Value = "compound")] Compound,
	[EnumMember(Value = "choice")] Choice,
	[EnumMember(Value = "date")] Date,
	[EnumMember(Value = "integer")] Integer,
	[EnumMember(Value = "real")] Real,
	[EnumMember(Value = "measurement")] Measurement,
	[EnumMember(Value = "text")] Text,
	[EnumMember(Value = "time")] Time,
	[EnumMember(Value = "timestamp")] Timestamp,
	[EnumMember(Value = "yearMonth")] YearMonth
}
