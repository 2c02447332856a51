/*
 * Chains comparers so that each later one only breaks ties left by the earlier ones, in the order
 * they were added.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Sort;

public class CompoundComparer<T> : Comparer<T>
{
    private readonly List<Comparer<T>> _children = new();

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

    /// <summary>
    /// The first non-zero child result wins. With children ordering by name and then by code, two
    /// entries with equal names fall through to the code comparison. With no children, or when
    /// every child ties, the result is 0.
    /// </summary>
    public override int Compare(T? x, T? y)
    {
        foreach (var child in _children)
        {
            var compare = child.Compare(x, y);
            if (compare != 0)
            {
                return compare;
            }
        }

        return 0;
    }
}
