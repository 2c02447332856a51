/*
 * A measurement field spec on the generic primitive base, bound through the range binding pair
 * IRangePrimitiveBinding and RangePrimitiveBinding, with no members of its own.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive {
  public class MeasurementFormFieldSpec : BasePrimitiveFormFieldSpec<IRangePrimitiveBinding, RangePrimitiveBinding>, IMeasurementFieldSpec {
    public MeasurementFormFieldSpec() : base(FormFieldKind.MeasurementFormField) { }
  }
}
