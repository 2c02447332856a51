/*
 * Common base for validators bound to one node type. Activate remembers the node, and the
 * context-only Validate overload runs validation against that node. By default, validation is
 * required only for populated nodes.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Forms.Field;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public abstract class BaseValidator<TNode> : IValidator where TNode : IInternalNode
{
    public ICultureService CultureService { get; }
    public TNode Node => _node;

    private TNode _node;

    protected BaseValidator(ICultureService cultureService)
    {
        CultureService = cultureService;
    }

    /// <summary>
    /// Relies on Activate having run first; before that, Node is the type's default value.
    /// </summary>
    public void Validate(IFormUpdateContext context)
    {
        Validate(Node, context);
    }

    public abstract void Validate(TNode node, IFormUpdateContext context);

    protected virtual bool IsValidationRequired(TNode node, IFormUpdateContext context)
    {
        return node.IsPopulated;
    }

    void IBehaviour<IInternalNode>.Activate(IInternalNode node, IFormUpdateContext context)
    {
        // The untyped interface entry point accepts only nodes of type TNode and throws
        // ArgumentException for anything else.
        if (node is TNode tNode)
        {
            Activate(tNode, context);
        }
        else
        {
            throw new ArgumentException("Unexpected node type", nameof(node));
        }
    }

    public virtual void Activate(TNode node, IFormUpdateContext context)
    {
        _node = node;
    }

    public virtual void Deactivate()
    {
    }

    public virtual void Dispose()
    {
        Deactivate();
    }
}
