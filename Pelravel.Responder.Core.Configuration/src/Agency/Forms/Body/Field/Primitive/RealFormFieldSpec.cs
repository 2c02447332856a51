/*
 * A real field spec; like the integer spec, it only passes its own kind to the simple primitive
 * base.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive {
  public class RealFormFieldSpec : BaseSimplePrimitiveFormFieldSpec, IRealFieldSpec {
    public RealFormFieldSpec() : base(FormFieldKind.RealFormField) { }
  }
}
