/*
 * A field of a search result's summary (its title, subtitles and fields). JsonSubtypes reads the
 * "kind" and builds the compound or primitive summary field registered for it; the strings match
 * SearchResultSummaryFieldKind.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Compound;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field;

[JsonConverter(typeof(JsonSubtypes), "kind")]
[JsonSubtypes.KnownSubType(typeof(CompoundSearchResultSummaryFieldSpec), "compound")]
[JsonSubtypes.KnownSubType(typeof(ChoiceSummaryFieldSpec), "choice")]
[JsonSubtypes.KnownSubType(typeof(DateSummaryFieldSpec), "date")]
[JsonSubtypes.KnownSubType(typeof(IntegerSummaryFieldSpec), "integer")]
[JsonSubtypes.KnownSubType(typeof(RealSummaryFieldSpec), "real")]
[JsonSubtypes.KnownSubType(typeof(MeasurementSummaryFieldSpec), "measurement")]
[JsonSubtypes.KnownSubType(typeof(TextSummaryFieldSpec), "text")]
[JsonSubtypes.KnownSubType(typeof(TimeSummaryFieldSpec), "time")]
[JsonSubtypes.KnownSubType(typeof(TimestampSummaryFieldSpec), "timestamp")]
[JsonSubtypes.KnownSubType(typeof(YearMonthSummaryFieldSpec), "yearMonth")]
public interface ISearchResultSummaryFieldSpec : IPrimitiveProducingFieldSpec
{
}
