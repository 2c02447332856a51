/*
 * Lets a field take on validation. Attaching works with or without an IFormUpdateContext, but
 * detaching online validation always needs one.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form;

public interface IValidationAttachable
{
    void AttachValidation(IAttachedValidation attachedValidation);
    void AttachValidation(IAttachedValidation attachedValidation, IFormUpdateContext context);
    void DetachOnlineValidation(IFormUpdateContext context);
}
