/*
 * Multiselect choice result field that uses the same choice primitive binding as the single-choice
 * field, so only its kind, MultiselectChoice, tells them apart.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Primitive;

public class MultiselectChoiceResultFieldSpec : BasePrimitiveResultFieldSpec<IChoicePrimitiveBinding,
        ChoicePrimitiveBinding>,
    IMultiselectChoiceFieldSpec
{
    public MultiselectChoiceResultFieldSpec() : base(ResultFieldKind.MultiselectChoice)
    {
    }
}
