/*
 * Choice summary field, bound through the choice binding types instead of the simple pair; a new
 * instance starts with its kind set to Choice.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Primitive
{
    public class ChoiceSummaryFieldSpec : BasePrimitiveSearchResultSummaryFieldSpec<IChoicePrimitiveBinding, ChoicePrimitiveBinding>
        , IChoiceFieldSpec
    {
        public ChoiceSummaryFieldSpec() : base(SearchResultSummaryFieldKind.Choice)
        {
        }
    }
}
