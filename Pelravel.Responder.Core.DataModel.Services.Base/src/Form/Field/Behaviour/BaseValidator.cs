/*
 * Root of all validators: keeps the culture service and the node captured on activation, and lets
 * a validator be revalidated with only a context, as event handlers do. A node requires validation
 * only when it is populated, unless a subclass overrides that rule.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    public abstract class BaseValidator<TNode> : IValidator
        where TNode : IInternalNode
    {
        private TNode? _node;

        protected BaseValidator(ICultureService cultureService)
        {
            CultureService = cultureService;
        }

        public ICultureService CultureService { get; }
        public TNode? Node => _node;

        /// <summary>
        /// Relies on Activate having stored the node; event handlers subscribe to this overload.
        /// </summary>
        public void Validate(IFormUpdateContext context)
        {
            Validate(this.Node!, context);
        }

        public abstract void Validate(TNode node, IFormUpdateContext context);

        protected virtual bool IsValidationRequired(TNode node, IFormUpdateContext context) =>
            node.IsPopulated;

        /// <summary>
        /// Entry point through the behaviour interface: narrows the node to TNode and throws
        /// ArgumentException for any other node type instead of storing it.
        /// </summary>
        void IBehaviour<IInternalNode>.Activate(IInternalNode node, IFormUpdateContext context)
        {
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
}
