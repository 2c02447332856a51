/*
 * Polymorphic title spec, chosen by the titleType property as either text or concatenate.
 * TitleType reports the kind as a TitleTitleType value.
 */
using JsonSubTypes;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Title;

[JsonConverter(typeof(JsonSubtypes), "titleType")]
[JsonSubtypes.KnownSubType(typeof(TextTitleSpec), "text")]
[JsonSubtypes.KnownSubType(typeof(ConcatenateTitleSpec), "concatenate")]
public interface ITitleSpec
{
    TitleTitleType TitleType { get; }
}
