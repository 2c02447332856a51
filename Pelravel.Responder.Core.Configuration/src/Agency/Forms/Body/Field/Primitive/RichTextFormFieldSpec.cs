/*
 * A form field holding formatted text, bound through a simple primitive binding.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive;

public class RichTextFormFieldSpec : BaseSimplePrimitiveFormFieldSpec, IRichTextFieldSpec
{
    public RichTextFormFieldSpec() : base(FormFieldKind.RichTextFormField)
    { }
}
