/*
 * Names the sixteen result-field kinds, each with the exact JSON string its EnumMember attribute
 * gives it. They match, one for one, the "kind" values registered on IResultFieldSpec.
 */
using System.Runtime.Serialization;

#pragma warning disable SA1602 // Suppression of SA1602 - warning of missing xml-doc enum constants is not required, as there are actually lots of self-explanatory constants without docs.

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field;

/// <summary>
/// Member order fixes the integer values, Address being 0 and List 15, so reordering changes any
/// numeric form; the default value of this enum is Address.
/// </summary>
public enum ResultFieldKind
{
	[EnumMember(Value = "address")] Address,
	[EnumMember(Value = "boolean")] Boolean,
	[EnumMember(Value = "choice")] Choice,
	[EnumMember(Value = "date")] Date,
	[EnumMember(Value = "integer")] Integer,
	[EnumMember(Value = "location")] Location,
	[EnumMember(Value = "measurement")] Measurement,
	[EnumMember(Value = "multiselectChoice")] MultiselectChoice,
	[EnumMember(Value = "multiselectText")] MultiselectText,
	[EnumMember(Value = "real")] Real,
	[EnumMember(Value = "text")] Text,
	[EnumMember(Value = "time")] Time,
	[EnumMember(Value = "timestamp")] Timestamp,
	[EnumMember(Value = "yearMonth")] YearMonth,
	[EnumMember(Value = "record")] Record,
	[EnumMember(Value = "list")] List
}
