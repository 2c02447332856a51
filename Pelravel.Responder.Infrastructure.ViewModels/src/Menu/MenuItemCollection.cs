/*
 * Read-only list of menu items that keeps separators tidy. It listens for visibility changes of
 * the real items; on each change it recomputes which separators show, then raises
 * ChildVisibilityChanged. Null items are dropped at construction, and Destroy detaches the
 * listeners once without destroying the items themselves.
 */
using System.Collections;
using System.ComponentModel;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu;

/// <summary>
/// Data structure for holding a collection of menu items
/// </summary>
/// <remarks>
/// Handles collections that represent multiple tiers of menu items.
/// </remarks>
public class MenuItemCollection : MenuItemCollection<MenuItemViewModel>
{
    public MenuItemCollection(IEnumerable<MenuItemViewModel> items)
        : base(items)
    {
    }
}

/// <inheritdoc />
public class MenuItemCollection<T> : IReadOnlyList<T>, IDestructible
    where T : MenuItemViewModel
{
    private readonly List<T> _children;
    private bool _isDestroyed;

    public MenuItemCollection(IEnumerable<T> items)
    {
        _children = new List<T>();

        foreach (var item in items.Where(x => x != null))
        {
            HookChild(item);
            _children.Add(item);
        }

        UpdateSeparatorVisibility();
    }

    /// <summary>
    /// Separators count here too, but they are only left visible next to a visible real item, so
    /// the answer follows the real items.
    /// </summary>
    public bool HasVisibleChildren => _children.Any(x => x.IsVisible);

    private void HookChild(T child)
    {
        // Only real items are watched, and UpdateSeparatorVisibility sets separator visibility
        // itself, so its own SetVisible calls never trigger another recompute.
        if (child.IsSeparator)
        {
            // Separator items do not fire property change events when the visibility changes.
            return;
        }

        child.RegisterPropertyChangeEvent(nameof(MenuItemViewModel.IsVisible), OnChildVisibilityChanged);
    }

    private void UnHookChild(T child)
    {
        if (child.IsSeparator)
        {
            return;
        }

        child.RemovePropertyChangeEvent(nameof(MenuItemViewModel.IsVisible), OnChildVisibilityChanged);
    }

    private void OnChildVisibilityChanged(object sender, PropertyChangedEventArgs e)
    {
        // Separators are updated before the event fires, so listeners already see the final
        // separator and HasVisibleChildren state.
        UpdateSeparatorVisibility();
        ChildVisibilityChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Shows a separator only when a visible real item comes before it and another follows before
    /// the next separator; of several separators in a row only the last can show. Example: [S1, A
    /// visible, S2, S3, B hidden, C visible, S4] hides S1 as leading, hides S2 when S3 arrives,
    /// shows S3 when C is reached and hides S4 as trailing.
    /// </summary>
    private void UpdateSeparatorVisibility()
    {
        var anyRealItemsCreated = false;               // Cursor to first real item we see
        ISeparatorMenuItemViewModel separatorToShow = null;  // Keep track of separators to hide

        foreach (var entry in _children)
        {
            if (entry is ISeparatorMenuItemViewModel sep)
            {
                // Drop older separator since it's not visible
                separatorToShow?.SetVisible(false);

                // If we don't have any visible items yet, separator is hidden by default
                if (anyRealItemsCreated)
                {
                    // Capture this separator, but don't commit it to visible
                    separatorToShow = sep;
                }
                else
                {
                    // Set it as invisible
                    sep.SetVisible(false);
                }
            }
            else if (entry.IsVisible)
            {
                separatorToShow?.SetVisible(true);

                separatorToShow = null;
                anyRealItemsCreated = true;
            }
        }

        // Hide any trailing separator
        separatorToShow?.SetVisible(false);
    }

    #region Implement IReadOnlyList<T>

    /// <inheritdoc />
    public IEnumerator<T> GetEnumerator() => _children.GetEnumerator();

    // Non-generic interface must also be implemented
    /// <inheritdoc />
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <inheritdoc />
    public int Count => _children.Count;

    /// <inheritdoc />
    public T this[int index] => _children[index];

    /// <inheritdoc/>
    public void Destroy()
    {
        // Repeat calls return early, so the listeners are removed only once.
        if (_isDestroyed)
        {
            return;
        }

        _children.ForEach(UnHookChild);
        _isDestroyed = true;
    }

    #endregion

    public event EventHandler ChildVisibilityChanged;
}
