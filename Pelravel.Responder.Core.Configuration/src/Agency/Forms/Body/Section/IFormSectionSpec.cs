/*
 * A section of a form body. JsonSubtypes reads each section's "kind" and builds the record or list
 * section registered for it.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;

[JsonConverter(typeof(JsonSubtypes), "kind")]
[JsonSubtypes.KnownSubType(typeof(RecordFormSectionSpec), "record")]
[JsonSubtypes.KnownSubType(typeof(ListFormSectionSpec), "list")]
public interface IFormSectionSpec : ISectionSpec
{
}
