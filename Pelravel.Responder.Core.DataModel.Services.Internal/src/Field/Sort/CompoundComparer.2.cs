/*
 * Chains comparers. The first child that finds two items different decides their order, and later
 * children only break ties. With no children, or when every child reports a tie, the items compare
 * as equal.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Sort;

public class CompoundComparer<T> : Comparer<T>
{
    /// <summary>
    /// The order in which children are added is their priority.
    /// </summary>
    private readonly List<Comparer<T>> _children = new ();

    public CompoundComparer()
    {
    }

    public CompoundComparer(IEnumerable<Comparer<T>> children)
    {
        Add(children);
    }

    public void Add(Comparer<T> child)
    {
        _children.Add(child);
    }

    public void Add(IEnumerable<Comparer<T>> children)
    {
        _children.AddRange(children);
    }

    public override int Compare(T x, T y)
    {
        foreach (var child in _children)
        {
            var result = child.Compare(x, y);
            if(result != 0)
            {
                return result;
            }
        }

        return 0;
    }
}
