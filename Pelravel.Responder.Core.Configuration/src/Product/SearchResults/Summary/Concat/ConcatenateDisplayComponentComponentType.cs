/*
 * Lists the two component types of a concatenated display, matching the "componentType" values
 * that IConcatenateDisplayComponent dispatches on.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat;

public enum ConcatenateDisplayComponentComponentType
{
	[EnumMember(Value = "fieldValue")] FieldValue,
	[EnumMember(Value = "separator")] Separator
}
