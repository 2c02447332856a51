/*
 * Integer summary field on the simple binding; the parameterless constructor sets kind Integer
 * before any JSON values are applied.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Primitive
{
    public class IntegerSummaryFieldSpec : BaseSimplePrimitiveSearchResultSummaryFieldSpec, IIntegerFieldSpec
    {
        public IntegerSummaryFieldSpec() : base(SearchResultSummaryFieldKind.Integer)
        {
        }
    }
}
