/*
 * Gathers the primitive fields whose binding matches one of a set of wanted paths while a tree
 * walk passes each node to Visit. Each hit is stored under the binding that matched, and that
 * binding is then dropped from the search set, so later visits look only for paths still
 * unmatched.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Visitors;

public class FindFieldByBindingVisitor
{
    public IDictionary<string, IPrimitiveField> FoundNodes { get; } = new Dictionary<string, IPrimitiveField>();

    private readonly HashSet<string> _bindingsToFind;

    public FindFieldByBindingVisitor(IEnumerable<string> bindingsToFind)
    {
        // ToHashSet copies the input, so removing matched paths never alters the caller's
        // collection, and duplicate paths collapse into one.
        _bindingsToFind = bindingsToFind.ToHashSet();
    }

    public void Visit(IInternalNode node)
    {
        if (node is IBoundPrimitiveField field
            && field.HasBindingMatchingPath(_bindingsToFind, out var bindingFound))
        {
            FoundNodes[bindingFound] = field;
            _bindingsToFind.Remove(bindingFound);
        }
    }
}
