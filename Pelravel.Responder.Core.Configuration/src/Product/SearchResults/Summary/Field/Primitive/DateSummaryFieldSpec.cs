/*
 * Date summary field on the simple binding; a new instance starts with kind Date, which the JSON
 * "kind" then overwrites.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Primitive
{
    public class DateSummaryFieldSpec : BaseSimplePrimitiveSearchResultSummaryFieldSpec, IDateFieldSpec
    {
        public DateSummaryFieldSpec() : base(SearchResultSummaryFieldKind.Date)
        {
        }
    }
}
