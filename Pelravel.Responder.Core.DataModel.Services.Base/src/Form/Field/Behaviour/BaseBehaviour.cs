/*
 * Base for behaviours that only need the node they are attached to: Activate stores it, Deactivate
 * clears it, and Dispose deactivates.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    public abstract class BaseBehaviour<TNode> : IBehaviour<TNode>
        where TNode : INode
    {
        private TNode? _node;

        protected TNode? Node => _node;

        public virtual void Activate(TNode node, IFormUpdateContext context)
        {
            _node = node;
        }

        public virtual void Deactivate()
        {
            _node = default;
        }

        /// <summary>
        /// Overrides of Deactivate therefore also run on disposal.
        /// </summary>
        public virtual void Dispose()
        {
            Deactivate();
        }
    }
}
