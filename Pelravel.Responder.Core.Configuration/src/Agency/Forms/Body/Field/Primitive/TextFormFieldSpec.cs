/*
 * A plain text field spec that only passes the TextFormField kind to the simple primitive base.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive {
  public class TextFormFieldSpec : BaseSimplePrimitiveFormFieldSpec, ITextFieldSpec {
    public TextFormFieldSpec() : base(FormFieldKind.TextFormField) { }
  }
}
