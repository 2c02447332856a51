/*
 * A validation attached to fields through AttachValidation: it reports IsValid, has a
 * context-typed change event and builds its error message as a dynamic label.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public interface IAttachedValidation
{
    event InternalUpdateEvent<IFormUpdateContext> AttachedValidationChanged;

    bool IsValid { get; }

    IDynamicLabel CreateInvalidValueMessage();
}
