/*
 * Declares what every field in a search result body has in common, and tells Newtonsoft.Json,
 * through JsonSubtypes, how to turn a JSON object into one of sixteen concrete field classes. The
 * class is chosen from the object's "kind" string, which must equal one of the registered values.
 * Each value maps to exactly one class, for example "yearMonth" to YearMonthResultFieldSpec.
 */
using JsonSubTypes;

using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;

using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field;

/// <summary>
/// The "kind" value is read from the JSON but is not exposed as a member of this interface. These
/// strings must stay identical to those in ResultFieldKind, so adding a kind means changing both
/// lists.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), "kind")]
[JsonSubtypes.KnownSubType(typeof(AddressResultFieldSpec), "address")]
[JsonSubtypes.KnownSubType(typeof(BooleanResultFieldSpec), "boolean")]
[JsonSubtypes.KnownSubType(typeof(ChoiceResultFieldSpec), "choice")]
[JsonSubtypes.KnownSubType(typeof(DateResultFieldSpec), "date")]
[JsonSubtypes.KnownSubType(typeof(IntegerResultFieldSpec), "integer")]
[JsonSubtypes.KnownSubType(typeof(LocationResultFieldSpec), "location")]
[JsonSubtypes.KnownSubType(typeof(MeasurementResultFieldSpec), "measurement")]
[JsonSubtypes.KnownSubType(typeof(MultiselectChoiceResultFieldSpec), "multiselectChoice")]
[JsonSubtypes.KnownSubType(typeof(MultiselectTextResultFieldSpec), "multiselectText")]
[JsonSubtypes.KnownSubType(typeof(RealResultFieldSpec), "real")]
[JsonSubtypes.KnownSubType(typeof(TextResultFieldSpec), "text")]
[JsonSubtypes.KnownSubType(typeof(TimeResultFieldSpec), "time")]
[JsonSubtypes.KnownSubType(typeof(TimestampResultFieldSpec), "timestamp")]
[JsonSubtypes.KnownSubType(typeof(YearMonthResultFieldSpec), "yearMonth")]
[JsonSubtypes.KnownSubType(typeof(RecordResultFieldSpec), "record")]
[JsonSubtypes.KnownSubType(typeof(ListResultFieldSpec), "list")]
public interface IResultFieldSpec : IFieldSpec
{
	/// <summary>
	/// ResultMode is the only member added on top of IFieldSpec, so every result field, whether
	/// primitive or record or list, carries one.
	/// </summary>
	ResultMode ResultMode { get; }
}
