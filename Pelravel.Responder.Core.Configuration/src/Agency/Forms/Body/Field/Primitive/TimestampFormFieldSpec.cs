/*
 * Timestamp form field; it only fixes the kind to TimestampFormField.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive;

public class TimestampFormFieldSpec : BaseSimplePrimitiveFormFieldSpec, ITimestampFieldSpec
{
    public TimestampFormFieldSpec() : base(FormFieldKind.TimestampFormField)
    {
    }
}
