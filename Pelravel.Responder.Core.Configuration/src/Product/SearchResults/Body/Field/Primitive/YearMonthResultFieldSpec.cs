/*
 * Year-month result field: a simple primitive result spec whose constructor fixes Kind to
 * YearMonth and which adds IYearMonthFieldSpec.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Primitive
{
    public class YearMonthResultFieldSpec
        : BaseSimplePrimitiveResultFieldSpec,
          Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive.IYearMonthFieldSpec
    {
        public YearMonthResultFieldSpec()
            : base(ResultFieldKind.YearMonth) { }
    }
}
