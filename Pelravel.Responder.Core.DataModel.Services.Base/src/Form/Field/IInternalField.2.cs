/*
 * Internal view of a field: a node and value source whose mode can be set and recalculated, and to
 * which validations attach.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalField : IField, IInternalNode, IValueSource
{
    event InternalUpdateEvent<IFormUpdateContext> InternalModeChanged;

    void SetIntrinsicMode(FieldMode mode, IFormUpdateContext context);
    /// <summary>
    /// Only the context is passed, so the effective mode is worked out from state the field already
    /// holds.
    /// </summary>
    void RecalculateEffectiveMode(IFormUpdateContext context);
    void AttachValidation(IAttachedValidation attachedValidation);
}
