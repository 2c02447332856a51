/*
 * Choice search-input field. It sits directly on the primitive base with the choice binding pair,
 * instead of on the simple base, and its constructor fixes Kind to Choice.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field.Primitive
{
    public class ChoiceSearchInputFieldSpec
        : BasePrimitiveSearchInputFieldSpec<IChoicePrimitiveBinding, ChoicePrimitiveBinding>,
          IChoiceFieldSpec
    {
        public ChoiceSearchInputFieldSpec()
            : base(SearchInputFieldKind.Choice) { }
    }
}
