/*
 * Declares the context-typed complete-status event that IInternalNode inherits and
 * IInternalEntitySearch redeclares with new.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

public interface IInternalNodeCompleteStatus
{
    event InternalUpdateEvent<IFormUpdateContext> InternalCompleteStatusChanged;
}
