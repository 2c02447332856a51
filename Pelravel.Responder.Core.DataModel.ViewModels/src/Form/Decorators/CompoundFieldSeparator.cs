/*
 * Decides whether a separator is shown by watching the fields that come after a node in visual
 * order. At construction it collects the later siblings under the node's parent. It then climbs
 * one level at a time and adds the parent's later siblings. It stops at the root level, a list
 * item or a record. It subscribes to each collected field's ModeChanged and shows the separator
 * while any of them is visible. Destroy unsubscribes from that same captured list.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Decorators;

/// <summary>
/// Listens to child items and calculates visibility accordingly.
/// </summary>
public class CompoundFieldSeparator : BaseViewModel
{
    private readonly ICollection<IField> _followingVisualSiblings;
    private bool _isVisible;
    private object _lock = new object();

    public CompoundFieldSeparator(INode node)
    {
        // ToList fixes the set once, so fields added to the tree later are neither watched nor
        // counted.
        _followingVisualSiblings = FindFollowingVisualFields(node).ToList();
        _followingVisualSiblings.ForEach(x => x.ModeChanged += FollowingVisualSiblingModeChanged);
        IsVisible = _followingVisualSiblings.Any(x => x.IsVisible);
    }

    private IEnumerable<IField> FindFollowingVisualFields(INode currentNode)
    {
        // A parent that is not a field composite ends the climb with nothing more to add.
        if (currentNode.ParentNode is not ICompositeNode<IField> parentComposite)
        {
            return Enumerable.Empty<IField>();
        }

        // Drops nulls, skips up to and including the child named like the current node, and keeps
        // the rest; with no name match the result is empty.
        var currentItems = parentComposite.Children.ToNonNull().SkipWhile(x => x.Name != currentNode.Name).Skip(1);

        // Example: node C in parent P with children A, B, C, D, and P in root R with children P,
        // Q; C does not stop, P does, so the result is D then Q.
        if (ShouldStopTraversal(currentNode))
        {
            return currentItems;
        }

        return currentItems.Concat(FindFollowingVisualFields(currentNode.ParentNode));
    }

    private bool ShouldStopTraversal(INode currentNode)
    {
        // True when the parent is the root, so a node directly under the root collects only its
        // own siblings.
        var isCurrentNodeRoot = currentNode.RootNode == currentNode.ParentNode;
        var parentIsAListItem = currentNode.ParentNode is IListFieldItem;
        var parentIsARecordItem = currentNode.ParentNode is IRecordField;
        return isCurrentNodeRoot || parentIsAListItem || parentIsARecordItem;
    }

    public bool IsVisible
    {
        get
        {
            // The same lock guards reads and writes, and the change notification is raised while
            // it is held.
            lock (_lock)
            {
                return _isVisible;

            }
        }
        set
        {
            lock (_lock)
            {
                SetProperty(ref _isVisible, value, nameof(IsVisible));
            }
        }
    }

    public void Destroy()
    {
        _followingVisualSiblings.ForEach(x => x.ModeChanged -= FollowingVisualSiblingModeChanged);
    }

    private void FollowingVisualSiblingModeChanged(object? sender, EventArgs e)
    {
        IsVisible = _followingVisualSiblings.Any(x => x.IsVisible);
    }
}
