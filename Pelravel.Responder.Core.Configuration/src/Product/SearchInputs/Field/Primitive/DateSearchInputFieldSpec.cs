/*
 * Date search-input field: a simple primitive spec whose constructor fixes Kind to Date and which
 * adds IDateFieldSpec.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field.Primitive
{
    public class DateSearchInputFieldSpec
        : BaseSimplePrimitiveSearchInputFieldSpec,
          IDateFieldSpec
    {
        public DateSearchInputFieldSpec()
            : base(SearchInputFieldKind.Date) { }
    }
}
