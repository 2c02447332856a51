/*
 * Decides whether a separator after a compound field's node is visible. It collects the fields
 * that follow that node among its siblings, and then those that follow each ancestor further up
 * the tree, and stays visible while any of them is visible. It subscribes to each collected
 * field's ModeChanged and recomputes visibility there, so Destroy must be called to detach those
 * handlers.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Decorators;

public class CompoundFieldSeparator : ViewModelBase
{
    private readonly ICollection<IField> _followingVisualSiblings;
    private bool _isVisible;

    private object _lock = new object(); //Lock needed to prevent multithreaded access to field violations

    public CompoundFieldSeparator(INode node)
    {
        // ToList fixes the watched set once, so fields added to the tree later are not tracked.
        _followingVisualSiblings = FindFollowingVisualFields(node).ToList();
        _followingVisualSiblings
            .ForEach(x => x.ModeChanged += FollowingVisualSiblingModeChanged);
        IsVisible = _followingVisualSiblings.Any(x => x.IsVisible);
    }

    private IEnumerable<IField> FindFollowingVisualFields(INode currentNode)
    {
        // A parent that is not a composite of fields ends the walk with no siblings.
        if (currentNode.ParentNode is not ICompositeNode<IField> parent) return [];

        // Siblings are matched by Name, so the fields taken are the ones after the first child
        // sharing the current node's name; if no name matches, none are taken.
        var followingVisualSiblings = parent.Children.ToNonNull()
            .SkipWhile(x => x.Name != currentNode.Name)
            .Skip(1);

        // The walk stops at the level just below the root, a list item or a record field, so
        // fields beyond those boundaries are not counted.
        if (ShouldStopTraversal(currentNode)) return followingVisualSiblings;

        return followingVisualSiblings.Concat(FindFollowingVisualFields(currentNode.ParentNode));
    }

    private bool ShouldStopTraversal(INode currentNode)
    {
        var isNodeAtTopOfTree = currentNode.RootNode == currentNode.ParentNode;
        var isParentListItem = currentNode.ParentNode is IListFieldItem;
        var isParentRecordField = currentNode.ParentNode is IRecordField;
        return isNodeAtTopOfTree || isParentListItem || isParentRecordField;
    }

    public bool IsVisible
    {
        get
        {
            lock (_lock)
            {
                return _isVisible;
            }
        }
        set
        {
            lock (_lock)
            {
                SetProperty(ref _isVisible, value);
            }
        }
    }

    public void Destroy()
    {
        _followingVisualSiblings.ForEach(x => x.ModeChanged -= FollowingVisualSiblingModeChanged);
    }

    private void FollowingVisualSiblingModeChanged(object sender, EventArgs e)
    {
        IsVisible = _followingVisualSiblings.Any(x => x.IsVisible);
    }
}
