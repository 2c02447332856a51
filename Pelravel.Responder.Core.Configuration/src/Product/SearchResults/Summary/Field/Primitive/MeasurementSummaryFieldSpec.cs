/*
 * Measurement summary field, bound through the range binding types rather than the simple pair; a
 * new instance starts with its kind set to Measurement.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Primitive
{
    public class MeasurementSummaryFieldSpec
        : BasePrimitiveSearchResultSummaryFieldSpec<IRangePrimitiveBinding, RangePrimitiveBinding>, IMeasurementFieldSpec
    {
        public MeasurementSummaryFieldSpec() : base(SearchResultSummaryFieldKind.Measurement)
        {
        }
    }
}
