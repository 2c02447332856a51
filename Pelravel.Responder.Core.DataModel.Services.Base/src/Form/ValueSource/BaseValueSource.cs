/*
 * Base for form value sources that carry a fixed DataType and announce changes through the update
 * context.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

public abstract class BaseValueSource(DataType dataType)
{
    public event InternalUpdateEvent<IFormUpdateContext>? InternalValueChanged;

    public DataType DataType { get; } = dataType;

    /// <summary>
    /// Fires through the context instead of invoking directly, so the context decides when
    /// subscribers run.
    /// </summary>
    protected void FireChange(IFormUpdateContext context) =>
        context.FireEvent(InternalValueChanged);
}
