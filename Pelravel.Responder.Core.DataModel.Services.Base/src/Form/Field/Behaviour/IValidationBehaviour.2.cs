/*
 * A field behaviour that accepts attached validations, matching IInternalField.AttachValidation.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public interface IValidationBehaviour : IBehaviour<IInternalField>
{
    void AttachValidation(IAttachedValidation attachedValidation);
}
