/*
 * Collects bound primitive fields whose binding matches one of the requested paths, keyed by the
 * matched binding.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Visitors
{
    public class FindFieldByBindingVisitor
    {
        public IDictionary<string, IPrimitiveField> FoundNodes { get; } = new Dictionary<string, IPrimitiveField>();
        private readonly HashSet<string> _bindingsToFind;
        public FindFieldByBindingVisitor(IEnumerable<string> bindingsToFind)
        {
            _bindingsToFind = bindingsToFind.ToHashSet();
        }
        /// <summary>
        /// Nodes that are not IBoundPrimitiveField are ignored. Each found binding is removed from
        /// the search set, so later nodes cannot be matched against it.
        /// </summary>
        public void Visit(IInternalNode node)
        {
            if (node is not IBoundPrimitiveField boundPrimitiveField) return;
            if (!boundPrimitiveField.HasBindingMatchingPath(_bindingsToFind, out string? binding)) return;
            
            FoundNodes[binding] = boundPrimitiveField;
            _bindingsToFind.Remove(binding);
        }
    }
}
