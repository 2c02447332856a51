/*
 * Base for behaviours attached to a node: Activate stores the node for derived code through Node,
 * Deactivate resets it to the default, and Dispose just deactivates.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public abstract class BaseBehaviour<TNode> : IBehaviour<TNode> where TNode : INode
{
    private TNode _node;
    protected TNode Node => _node;

    public virtual void Activate(TNode node, IFormUpdateContext context)
    {
        _node = node;
    }

    public virtual void Deactivate()
    {
        _node = default;
    }

    public virtual void Dispose()
    {
        Deactivate();
    }
}
