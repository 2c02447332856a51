/*
 * Base class for read-only form field view models, arranged as a tree through Parent. Each
 * instance gets a fresh GUID id, an optional dynamic label whose changes are re-raised as Label
 * property changes, and a background level. The static helpers walk up the Parent chain to choose
 * a nested item's background, so that shading alternates between nested shaded blocks.
 */
using System;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Search.ViewModels.Searching.Fields;

public abstract class BaseReadonlyFieldViewModel : ViewModelBase
{
    /// <summary>
    /// Sections pass this on to the child collections they create.
    /// </summary>
    protected readonly IUiContext UiContext;
    private readonly IDynamicLabel _label;

    protected BaseReadonlyFieldViewModel(IUiContext uiContext, BaseReadonlyFieldViewModel parent)
        : this(uiContext, parent, null, ReadonlyFieldBackgroundLevel.Level0)
    {
    }

    protected BaseReadonlyFieldViewModel(IUiContext uiContext,
                                         BaseReadonlyFieldViewModel parent,
                                         IDynamicLabel label = null,
                                         ReadonlyFieldBackgroundLevel backgroundLevel = ReadonlyFieldBackgroundLevel.Level0)
    {
        UiContext = uiContext;
        _label = label;
        Id = Guid.NewGuid().ToString();
        Parent = parent;
        BackgroundLevel = backgroundLevel;

        if (_label != null)
        {
            // Forwards label changes so that bindings on Label refresh.
            _label.ValueChanged += LabelOnLabelChanged;
        }
    }

    public string Id { get; }

    public BaseReadonlyFieldViewModel Parent { get; }

    public string Label
    {
        // Null when no label was supplied.
        get => _label?.Value;
    }

    public ReadonlyFieldBackgroundLevel BackgroundLevel { get; }

    private void LabelOnLabelChanged(object sender, EventArgs e)
    {
        RaisePropertyChanged(nameof(Label));
    }

    public static ReadonlyFieldBackgroundLevel ReverseBackgroundLevel(BaseReadonlyFieldViewModel parent)
    {
        // Example: if the parent is Level0 but the grandparent is Level1, the nearest shaded
        // ancestor is the grandparent and the result is Level2.
        BaseReadonlyFieldViewModel parentViewModel = FindParentWithBackground(parent);

        if (parentViewModel == null)
        {
            return ReadonlyFieldBackgroundLevel.Level1;
        }

        // When the direct parent is already shaded, the child takes the same level instead of
        // alternating.
        if (Equals(parentViewModel, parent))
        {
            return parent.BackgroundLevel;
        }

        // Only Level1 flips to Level2; any other shaded level yields Level1.
        return parentViewModel.BackgroundLevel == ReadonlyFieldBackgroundLevel.Level1
                   ? ReadonlyFieldBackgroundLevel.Level2
                   : ReadonlyFieldBackgroundLevel.Level1;
    }

    protected static BaseReadonlyFieldViewModel FindParentWithBackground(BaseReadonlyFieldViewModel parent)
    {
        if (parent == null)
        {
            return null;
        }

        if (parent.BackgroundLevel != ReadonlyFieldBackgroundLevel.Level0)
        {
            return parent;
        }

        // Level0 ancestors are skipped, and the recursion ends past the root, whose Parent is
        // null.
        return FindParentWithBackground(parent.Parent);
    }
}
