/*
 * Defines the shared contract for one search input field and how its JSON is turned into a
 * concrete class. The JsonSubtypes converter reads "kind" and picks the class paired with that
 * string, such as "dependentChoice" giving DependentChoiceSearchInputFieldSpec. The eleven strings
 * listed here are the same eleven used as EnumMember names in SearchInputFieldKind, so a kind
 * added in one place needs its matching entry in the other to stay aligned. On top of IFieldSpec
 * and IIdentifiableSpec, each field exposes conditional modes and a default mode of type
 * SearchInputMode.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field;

using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using JsonSubTypes;
using Newtonsoft.Json;
using static JsonSubTypes.JsonSubtypes;

/// <summary>
/// Base class for 'single' field in a search input. Referred to simply as 'field'.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), "kind")]
[KnownSubType(typeof(BooleanSearchInputFieldSpec), "boolean")]
[KnownSubType(typeof(ChoiceSearchInputFieldSpec), "choice")]
[KnownSubType(typeof(DateSearchInputFieldSpec), "date")]
[KnownSubType(typeof(DependentChoiceSearchInputFieldSpec), "dependentChoice")]
[KnownSubType(typeof(IntegerSearchInputFieldSpec), "integer")]
[KnownSubType(typeof(RealSearchInputFieldSpec), "real")]
[KnownSubType(typeof(TextSearchInputFieldSpec), "text")]
[KnownSubType(typeof(TimeSearchInputFieldSpec), "time")]
[KnownSubType(typeof(TimestampSearchInputFieldSpec), "timestamp")]
[KnownSubType(typeof(YearMonthSearchInputFieldSpec), "yearMonth")]
[KnownSubType(typeof(RecordSearchInputFieldSpec), "record")]
public interface ISearchInputFieldSpec : IFieldSpec, IIdentifiableSpec
{
    /// <summary>
    /// Conditional mode entries. The property is get-only, so the collection's contents can change
    /// but the collection itself cannot be replaced.
    /// </summary>
    ICollection<DynamicSearchInputModeCondition> SearchDynamicMode { get; }

    /// <summary>
    /// Mode used by default; default(SearchInputMode) is Required.
    /// </summary>
    SearchInputMode SearchDefaultMode { get; }
}
