/*
 * A node behaviour that validates under an update context; contravariance also fits it to fields.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public interface IValidator : IBehaviour<IInternalNode>
{
    void Validate(IFormUpdateContext context);
}
