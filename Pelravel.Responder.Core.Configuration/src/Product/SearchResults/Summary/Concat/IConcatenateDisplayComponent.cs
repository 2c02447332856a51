/*
 * Declares one piece of a concatenated summary display. It is resolved from its "componentType"
 * string to either a field-value component or a separator, and ComponentType exposes the same
 * choice as an enum.
 */
using JsonSubTypes;

using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat;

[JsonConverter(typeof(JsonSubtypes), "componentType")]
[JsonSubtypes.KnownSubType(typeof(FieldValueConcatenateDisplayComponent), "fieldValue")]
[JsonSubtypes.KnownSubType(typeof(SeparatorConcatenateDisplayComponent), "separator")]
public interface IConcatenateDisplayComponent
{
	ConcatenateDisplayComponentComponentType ComponentType { get; }
}
