/*
 * Gives the two result-section kinds, record and list, with the JSON strings IResultSectionSpec
 * dispatches on.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Section;

public enum ResultSectionKindSpec
{
	[EnumMember(Value = "record")] Record,
	[EnumMember(Value = "list")] List
}
