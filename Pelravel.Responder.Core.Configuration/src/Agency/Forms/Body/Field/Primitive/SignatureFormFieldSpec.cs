/*
 * A signature field spec whose only content is the SignatureFormField kind given to the simple
 * primitive base.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive {
  public class SignatureFormFieldSpec : BaseSimplePrimitiveFormFieldSpec, ISignatureFieldSpec {
    public SignatureFormFieldSpec() : base(FormFieldKind.SignatureFormField) { }
  }
}
