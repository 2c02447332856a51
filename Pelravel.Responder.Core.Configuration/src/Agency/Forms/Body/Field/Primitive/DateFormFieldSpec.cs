/*
 * Date form field on the simple primitive binding; its parameterless constructor sets the kind to
 * DateFormField.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive;

public class DateFormFieldSpec : BaseSimplePrimitiveFormFieldSpec, IDateFieldSpec
{
    public DateFormFieldSpec() : base(FormFieldKind.DateFormField)
    { }
}
