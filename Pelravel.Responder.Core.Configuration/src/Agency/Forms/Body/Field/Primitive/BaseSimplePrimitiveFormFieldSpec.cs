/*
 * Fixes the binding types to the simple primitive pair, so subclasses such as the boolean and date
 * fields supply only their kind.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive;

public class BaseSimplePrimitiveFormFieldSpec : BasePrimitiveFormFieldSpec<ISimplePrimitiveBinding, SimplePrimitiveBinding>
{
    public BaseSimplePrimitiveFormFieldSpec(FormFieldKind kind) : base(kind)
    { }
}
