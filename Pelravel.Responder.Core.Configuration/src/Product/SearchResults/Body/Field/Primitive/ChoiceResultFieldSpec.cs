/*
 * Single-choice result field that binds through the choice primitive binding rather than the
 * simple one; its kind starts as Choice.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Primitive;

public class
    ChoiceResultFieldSpec : BasePrimitiveResultFieldSpec<IChoicePrimitiveBinding, ChoicePrimitiveBinding>,
        IChoiceFieldSpec
{
    public ChoiceResultFieldSpec() : base(ResultFieldKind.Choice)
    {
    }
}
