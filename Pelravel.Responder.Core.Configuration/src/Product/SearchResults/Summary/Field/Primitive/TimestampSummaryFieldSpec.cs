/*
 * Timestamp summary field on the simple binding; the parameterless constructor presets kind
 * Timestamp so every new instance has a matching kind.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Primitive
{
    public class TimestampSummaryFieldSpec : BaseSimplePrimitiveSearchResultSummaryFieldSpec, ITimestampFieldSpec
    {
        public TimestampSummaryFieldSpec() : base(SearchResultSummaryFieldKind.Timestamp)
        {
        }
    }
}
