/*
 * A time field spec that only passes the TimeFormField kind to the simple primitive base
 * constructor.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive {
  public class TimeFormFieldSpec : BaseSimplePrimitiveFormFieldSpec, ITimeFieldSpec {
    public TimeFormFieldSpec() : base(FormFieldKind.TimeFormField) { }
  }
}
