/*
 * Behaviours are disposable and are deactivated without arguments; because TNode is contravariant,
 * an IBehaviour<INode> can stand in for an IBehaviour<IInternalField>.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public interface IBehaviour : IDisposable
{
    void Deactivate();
}

public interface IBehaviour<in TNode> : IBehaviour
    where TNode : INode
{
    void Activate(TNode node, Node.IFormUpdateContext context);
}
