/*
 * Defines the shared contract for one field in a search result and how its JSON is turned into a
 * concrete class. The JsonSubtypes converter reads "kind" and picks the class paired with that
 * string, such as "measurement" giving MeasurementResultFieldSpec or "list" giving
 * ListResultFieldSpec. The sixteen strings here match the EnumMember names in ResultFieldKind one
 * for one. A field adds only its ResultMode to what IFieldSpec and IIdentifiableSpec require.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field;

using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using JsonSubTypes;
using Newtonsoft.Json;
using static JsonSubTypes.JsonSubtypes;

/// <summary>
/// Base class for 'single' field in a search result. Referred to simply as 'field'.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), "kind")]
[KnownSubType(typeof(AddressResultFieldSpec), "address")]
[KnownSubType(typeof(BooleanResultFieldSpec), "boolean")]
[KnownSubType(typeof(ChoiceResultFieldSpec), "choice")]
[KnownSubType(typeof(DateResultFieldSpec), "date")]
[KnownSubType(typeof(IntegerResultFieldSpec), "integer")]
[KnownSubType(typeof(LocationResultFieldSpec), "location")]
[KnownSubType(typeof(MeasurementResultFieldSpec), "measurement")]
[KnownSubType(typeof(MultiselectChoiceResultFieldSpec), "multiselectChoice")]
[KnownSubType(typeof(MultiselectTextResultFieldSpec), "multiselectText")]
[KnownSubType(typeof(RealResultFieldSpec), "real")]
[KnownSubType(typeof(TextResultFieldSpec), "text")]
[KnownSubType(typeof(TimeResultFieldSpec), "time")]
[KnownSubType(typeof(TimestampResultFieldSpec), "timestamp")]
[KnownSubType(typeof(YearMonthResultFieldSpec), "yearMonth")]
[KnownSubType(typeof(RecordResultFieldSpec), "record")]
[KnownSubType(typeof(ListResultFieldSpec), "list")]
public interface IResultFieldSpec : IFieldSpec, IIdentifiableSpec
{
    /// <summary>
    /// Either Visible or Hidden. Visible is 0, so it is also the default value.
    /// </summary>
    ResultMode ResultMode { get; }
}
