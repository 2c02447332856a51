/*
 * Boolean search-input field: a simple primitive spec whose constructor fixes Kind to Boolean and
 * which adds IBooleanFieldSpec.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field.Primitive
{
    public class BooleanSearchInputFieldSpec
        : BaseSimplePrimitiveSearchInputFieldSpec,
          IBooleanFieldSpec
    {
        public BooleanSearchInputFieldSpec()
            : base(SearchInputFieldKind.Boolean) { }
    }
}
