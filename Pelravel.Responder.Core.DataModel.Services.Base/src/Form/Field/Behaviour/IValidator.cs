using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    /// <summary>
    /// Represents a behaviour that influences the validity of a <see cref="INode"/> and its descendants.
    /// </summary>
    public interface IValidator : IBehaviour<IInternalNode>
    {
        /// <summary>
        /// Update the validity of specified node.
        /// </summary>
        /// <param name="context">Context object to collect changes in bulk.</param>
        void Validate(IFormUpdateContext context);
    }
}
