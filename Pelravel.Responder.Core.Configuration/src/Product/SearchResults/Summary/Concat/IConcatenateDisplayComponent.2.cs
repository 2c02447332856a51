/*
 * Contract for one part of a concatenated summary display; the JSON "componentType" string decides
 * the concrete class.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat;

using JsonSubTypes;
using Newtonsoft.Json;
using static JsonSubTypes.JsonSubtypes;

/// <summary>
/// "fieldValue" maps to FieldValueConcatenateDisplayComponent and "separator" to
/// SeparatorConcatenateDisplayComponent.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), "componentType")]
[KnownSubType(typeof(FieldValueConcatenateDisplayComponent), "fieldValue")]
[KnownSubType(typeof(SeparatorConcatenateDisplayComponent), "separator")]
public interface IConcatenateDisplayComponent
{
    ConcatenateDisplayComponentComponentType ComponentType { get; }
}
