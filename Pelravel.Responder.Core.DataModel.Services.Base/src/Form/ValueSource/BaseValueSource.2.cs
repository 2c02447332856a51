/*
 * Base for value sources of a fixed data type: derived classes call FireChange to raise
 * InternalValueChanged through the update context instead of invoking it directly.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

public abstract class BaseValueSource
{
    public event InternalUpdateEvent<IFormUpdateContext> InternalValueChanged;

    protected BaseValueSource(DataType dataType)
    {
        DataType = dataType;
    }

    public DataType DataType { get; }

    protected void FireChange(IFormUpdateContext context)
    {
        context.FireEvent(InternalValueChanged);
    }
}
