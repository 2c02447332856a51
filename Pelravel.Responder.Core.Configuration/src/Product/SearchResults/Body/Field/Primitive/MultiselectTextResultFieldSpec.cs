/*
 * Multiselect text result field on the simple primitive binding, whose kind starts as
 * MultiselectText.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Primitive;

public class MultiselectTextResultFieldSpec : BaseSimplePrimitiveResultFieldSpec, IMultiselectTextFieldSpec
{
    public MultiselectTextResultFieldSpec() : base(ResultFieldKind.MultiselectText)
    {
    }
}
