/*
 * Pins the binding types to the simple primitive pair, so subclasses such as the date and text
 * summary fields only supply their kind.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Primitive
{
    public class
        BaseSimplePrimitiveSearchResultSummaryFieldSpec : BasePrimitiveSearchResultSummaryFieldSpec<
        ISimplePrimitiveBinding, SimplePrimitiveBinding>
    {
        public BaseSimplePrimitiveSearchResultSummaryFieldSpec(SearchResultSummaryFieldKind kind) : base(kind)
        {
        }
    }
}
