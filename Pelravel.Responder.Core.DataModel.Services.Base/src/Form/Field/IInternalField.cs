/*
 * Base internal contract for every field: mode control with change notification, plus an entry
 * point for attaching validation.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalField : IField, IHasEffectiveMode, IInternalNode, IValueSource
{
    event InternalUpdateEvent<IFormUpdateContext> InternalModeChanged;
    /// <summary>
    /// Sets the field's own mode; the effective mode seen through IHasEffectiveMode is recomputed
    /// by the separate RecalculateEffectiveMode call.
    /// </summary>
    void SetIntrinsicMode(FieldMode mode, IFormUpdateContext context);
    void RecalculateEffectiveMode(IFormUpdateContext context);
    IValidationAttachable ValidationAttachable { get; }
}
