/*
 * Contract for records-search input fields, parallel to the form field spec but with its own
 * eleven kinds and its own search modes. JsonSubtypes reads the "kind" property and builds the
 * matching class. Each field adds a default SearchInputMode and a collection of conditional mode
 * rules to the shared field members.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field;

/// <summary>
/// These kind strings match the SearchInputFieldKind EnumMember values one for one. A kind that
/// only forms support, such as location, has no mapping here.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), "kind")]
[JsonSubtypes.KnownSubType(typeof(BooleanSearchInputFieldSpec), "boolean")]
[JsonSubtypes.KnownSubType(typeof(ChoiceSearchInputFieldSpec), "choice")]
[JsonSubtypes.KnownSubType(typeof(DateSearchInputFieldSpec), "date")]
[JsonSubtypes.KnownSubType(typeof(DependentChoiceSearchInputFieldSpec), "dependentChoice")]
[JsonSubtypes.KnownSubType(typeof(IntegerSearchInputFieldSpec), "integer")]
[JsonSubtypes.KnownSubType(typeof(RealSearchInputFieldSpec), "real")]
[JsonSubtypes.KnownSubType(typeof(TextSearchInputFieldSpec), "text")]
[JsonSubtypes.KnownSubType(typeof(TimeSearchInputFieldSpec), "time")]
[JsonSubtypes.KnownSubType(typeof(TimestampSearchInputFieldSpec), "timestamp")]
[JsonSubtypes.KnownSubType(typeof(YearMonthSearchInputFieldSpec), "yearMonth")]
[JsonSubtypes.KnownSubType(typeof(RecordSearchInputFieldSpec), "record")]
public interface ISearchInputFieldSpec : IFieldSpec, IIdentifiableSpec {
    ICollection<DynamicSearchInputModeCondition> SearchDynamicMode { get; }
    SearchInputMode SearchDefaultMode { get; }
}
