/*
 * Label text built by a factory on first read and kept until the factory is replaced. Reads hold
 * the root node's lock, and a replacement is announced by passing ValueChanged to the form update
 * context.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class FormUpdateContextAwareDynamicLabel : IDynamicLabel
{
    private readonly IInternalRootNode _rootNode;
    private Lazy<string> _lazy;
    public event EventHandler? ValueChanged;

    public FormUpdateContextAwareDynamicLabel(IInternalRootNode rootNode, Func<string> valueFactory)
    {
        _rootNode = rootNode;
        _lazy = new Lazy<string>(valueFactory);
    }

    public object Lock => _rootNode.Lock;
    public string Value
    {
        get
        {
            lock (Lock)
            {
                return _lazy.Value;
            }
        }
    }
    
    public void SetValueAndFireChanged(Func<string> valueFactory, IFormUpdateContext context)
    {
        // The new factory is not run here but on the next Value read, so a label that nobody reads
        // is never rebuilt.
        _lazy = new Lazy<string>(valueFactory);
        context.FireEventPostUpdate(ValueChanged, this);
    }
    public void Dispose()
    {
        //Nothing to do
    }


}
