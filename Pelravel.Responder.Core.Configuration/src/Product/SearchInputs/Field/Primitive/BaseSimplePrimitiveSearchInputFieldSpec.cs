/*
 * Fixes the binding pair to ISimplePrimitiveBinding and SimplePrimitiveBinding, so that primitive
 * search fields without a special binding, such as boolean and date, share one base.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field.Primitive
{
    public class BaseSimplePrimitiveSearchInputFieldSpec
        : BasePrimitiveSearchInputFieldSpec<ISimplePrimitiveBinding, SimplePrimitiveBinding>
    {
        public BaseSimplePrimitiveSearchInputFieldSpec(SearchInputFieldKind kind) : base(kind) { }
    }
}
