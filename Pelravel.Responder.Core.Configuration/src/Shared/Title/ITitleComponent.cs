/*
 * Polymorphic title part. JsonSubtypes reads the titleType property and builds a text, fieldValue
 * or separator component, and TitleType exposes that kind as a TitleComponentTitleType value.
 */
using JsonSubTypes;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Title;

[JsonConverter(typeof(JsonSubtypes), "titleType")]
[JsonSubtypes.KnownSubType(typeof(TextTitleComponent), "text")]
[JsonSubtypes.KnownSubType(typeof(FieldValueTitleComponent), "fieldValue")]
[JsonSubtypes.KnownSubType(typeof(SeparatorTitleComponent), "separator")]
public interface ITitleComponent
{
    TitleComponentTitleType TitleType { get; }
}
