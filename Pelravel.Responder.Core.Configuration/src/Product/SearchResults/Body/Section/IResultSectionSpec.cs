/*
 * Declares a record or list section within a search result body, chosen by its "kind" string, and
 * makes it both a section and a composite field.
 */
using JsonSubTypes;

using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;

using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Section;

[JsonConverter(typeof(JsonSubtypes), "kind")]
[JsonSubtypes.KnownSubType(typeof(RecordResultSectionSpec), "record")]
[JsonSubtypes.KnownSubType(typeof(ListResultSectionSpec), "list")]
public interface IResultSectionSpec : ISectionSpec, ICompositeFieldSpec
{
	/// <summary>
	/// Kind is typed by ResultSectionKindSpec, whose two strings are the same ones the converter
	/// above accepts.
	/// </summary>
	ResultSectionKindSpec Kind { get; }

	ResultMode ResultMode { get; }
}
