/*
 * Contract for a search result section, which is also a composite field with an identity and an
 * entity.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Section;

using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Section.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using JsonSubTypes;
using Newtonsoft.Json;
using static JsonSubTypes.JsonSubtypes;

/// <summary>
/// Base class for search result sections.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), "kind")]
[KnownSubType(typeof(RecordResultSectionSpec), "record")]
[KnownSubType(typeof(ListResultSectionSpec), "list")]
public interface IResultSectionSpec : ISectionSpec, ICompositeFieldSpec, IFieldSpec, IIdentifiableSpec, IHasEntity
{
    /// <summary>
    /// Typed as ResultSectionKindSpec, whose strings match the converter's "record" and "list"
    /// keys.
    /// </summary>
    ResultSectionKindSpec Kind { get; }

    /// <summary>
    /// Either Visible or Hidden, as for single result fields.
    /// </summary>
    ResultMode ResultMode { get; }
}
