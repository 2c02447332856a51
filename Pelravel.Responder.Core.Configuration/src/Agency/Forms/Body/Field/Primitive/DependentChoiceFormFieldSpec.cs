/*
 * Choice form field that also carries the optional dependsOn and filteredBy settings, with the
 * choice primitive binding and the DependentChoiceFormField kind.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive;

public class DependentChoiceFormFieldSpec : BaseDependentFormFieldSpec<IChoicePrimitiveBinding, ChoicePrimitiveBinding>, IDependentChoiceFieldSpec
{
    public DependentChoiceFormFieldSpec() : base(FormFieldKind.DependentChoiceFormField)
    { }
}
