/*
 * Time summary field on the simple binding whose constructor presets kind Time, the same pattern
 * as the other simple summary fields.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Primitive
{
    public class TimeSummaryFieldSpec : BaseSimplePrimitiveSearchResultSummaryFieldSpec, ITimeFieldSpec
    {
        public TimeSummaryFieldSpec() : base(SearchResultSummaryFieldKind.Time)
        {
        }
    }
}
