/*
 * Lays out a detail bar's action buttons in one row and decides which of them stay visible. Each
 * child has an overflow priority. Measure walks the children from most to least important, keeps
 * those whose running width still fits, and measures the rest to zero. It collects the zero-sized
 * ones in _overflowButtons for the parent panel to turn into menu entries. Arrange places only
 * children with a real size, left to right, and the width helpers let the parent ask how much each
 * priority group needs before choosing a width.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using static System.Math;
using static System.Windows.Size;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class DetailBarItemsPanel : Panel
{
    /// <summary>
    /// Changing the value re-measures and re-arranges the parent panel, so moving an item between
    /// priorities takes effect on the next layout pass.
    /// </summary>
    public static readonly DependencyProperty OverflowBehaviourProperty = DependencyProperty.RegisterAttached(
        nameof(OverflowBehaviour),
        typeof(OverflowBehaviour),
        typeof(DetailBarItemsPanel),
        new FrameworkPropertyMetadata(OverflowBehaviour.Secondary, FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange));

    public static readonly DependencyProperty IsIconButtonProperty = DependencyProperty.RegisterAttached(
        "IsIconButton",
        typeof(bool),
        typeof(DetailBarItemsPanel),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange));

    /// <summary>
    /// Rebuilt on every measure. It holds the children measured to zero, in the order
    /// OrderedButtons yields them, and DetailBarPanel reads it after measuring this panel.
    /// </summary>
    internal List<DetailBarItemPresenter> _overflowButtons = new List<DetailBarItemPresenter>();
    internal double _measureWidth;

    public static void SetOverflowBehaviour(UIElement element, OverflowBehaviour value)
    {
        element.SetValue(OverflowBehaviourProperty, value);
    }

    public static OverflowBehaviour GetOverflowBehaviour(UIElement element)
    {
        return (OverflowBehaviour)element.GetValue(OverflowBehaviourProperty);
    }

    public static void SetIsIconButton(UIElement element, bool value)
    {
        element.SetValue(IsIconButtonProperty, value);
    }

    public static bool GetIsIconButton(UIElement element)
    {
        return (bool)element.GetValue(IsIconButtonProperty);
    }

    /// <summary>
    /// Returns 0 with no children; otherwise the Never width plus overflowWidth when at least one
    /// child is not Always, e.g. Never items 90 wide and overflowWidth 40 give 130.
    /// </summary>
    internal double MeasureMinRequiredWidth(double overflowWidth)
    {
        if (Children.Count == 0) return 0;

        var overflowPresent = Children.OfType<DetailBarItemPresenter>().Any(x => x.OverflowBehaviour != OverflowBehaviour.Always) ? overflowWidth : 0;

        return MeasureActionWidth(OverflowBehaviour.Never) + overflowPresent;
    }

    internal double MeasurePrimaryActions()
    {
        return MeasureActionWidth(OverflowBehaviour.Primary);
    }

    internal double MeasureSecondaryActions()
    {
        return MeasureActionWidth(OverflowBehaviour.Secondary);
    }

    /// <summary>
    /// True only when the Always items have a positive total width, so an Always item with
    /// zero-width content does not count.
    /// </summary>
    internal bool IsVisibleAlwaysOverflowActions()
    {
        return MeasureActionWidth(OverflowBehaviour.Always) > 0;
    }

    /// <summary>
    /// Measuring here overwrites each matching child's DesiredSize until the next measure pass.
    /// </summary>
    private double MeasureActionWidth(OverflowBehaviour behaviour)
    {
        var width = 0.0;
        var unlimitedSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
        foreach (var child in Children.OfType<DetailBarItemPresenter>().Where(x => x.OverflowBehaviour == behaviour))
        {
            child.Measure(unlimitedSize);
            width += child.DesiredSize.Width;
        }

        return width;
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        _overflowButtons.Clear();
        _measureWidth = 0;

        var maxHeight = 0.0;
        var actionWidth = 0.0;
        var size = 0.0;

        // Reversed, the order is Never, Primary, Secondary, then Always, so more important items
        // claim width first.
        foreach (var child in OrderedButtons().Reverse())
        {
            if (child.OverflowBehaviour != OverflowBehaviour.Always)
            {
                child.Measure(new Size(double.PositiveInfinity, availableSize.Height));
                // actionWidth grows even for items that did not fit, so after one overflow every
                // later item overflows too. Example: width 200 with Never 80, Primary 100,
                // Secondary 50, Secondary 10 gives totals 80, 180, 230, 240, and both Secondary
                // items go to overflow.
                actionWidth += child.DesiredSize.Width;
                if (actionWidth <= availableSize.Width)
                    size += child.DesiredSize.Width;
                else
                //measure items not available as overflow contents
                {
                    // Measuring at 0 by 0 leaves an empty desired size, which ArrangeOverride
                    // treats as hidden.
                    child.Measure(new Size(0, 0));
                    // Inserting at the front while walking backwards leaves the list in display
                    // order.
                    _overflowButtons.Insert(0, child);
                }
            }
            else
            {
                child.Measure(new Size(0, 0));
                _overflowButtons.Insert(0, child);
            }

            // Overflowed children were just measured to zero, so only inline ones set the row
            // height.
            maxHeight = Max(maxHeight, child.DesiredSize.Height);
        }

        _measureWidth = size;
        return new Size(size, maxHeight);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var width = 0.0;
        foreach (var child in OrderedButtons())
        {
            if (!IsEmptySize(child.DesiredSize))
            {
                // Centres vertically, e.g. a 24 high button in a 40 high row gets top 8.
                var top = (finalSize.Height - child.DesiredSize.Height) / 2;
                child.Arrange(new Rect(
                    width,
                    top,
                    child.DesiredSize.Width, child.DesiredSize.Height));
                child.SetChildFocusable(true);
                width += child.DesiredSize.Width;
            }
            else
            {
                // Zero-sized children get an empty rect at the origin and false for
                // SetChildFocusable, while laid-out ones get true.
                child.Arrange(new Rect(0, 0, 0, 0));
                child.SetChildFocusable(false);
            }
        }

        return new Size(width, finalSize.Height);
    }

    /// <summary>
    /// Yields the groups from least to most important, keeping child order within each group.
    /// Arrange uses this order left to right, so Never items sit rightmost, next to the overflow
    /// menu.
    /// </summary>
    private IEnumerable<DetailBarItemPresenter> OrderedButtons()
    {
        var controls = Children.OfType<DetailBarItemPresenter>().Where(x => x.OverflowBehaviour == OverflowBehaviour.Always);
        foreach (var control in controls)
        {
            yield return control;
        }

        controls = Children.OfType<DetailBarItemPresenter>().Where(x => x.OverflowBehaviour == OverflowBehaviour.Secondary);
        foreach (var control in controls)
        {
            yield return control;
        }

        controls = Children.OfType<DetailBarItemPresenter>().Where(x => x.OverflowBehaviour == OverflowBehaviour.Primary);
        foreach (var control in controls)
        {
            yield return control;
        }

        controls = Children.OfType<DetailBarItemPresenter>().Where(x => x.OverflowBehaviour == OverflowBehaviour.Never);
        foreach (var control in controls)
        {
            yield return control;
        }
    }

    private bool IsValidSize(Size size)
    {
        return !(double.IsInfinity(size.Width));
    }

    private bool IsEmptySize(Size size)
    {
        // Size.Empty has negative infinite dimensions, so the equality test catches it rather than
        // the zero check.
        return (size == Empty) || (size.Width == 0 && size.Height == 0);
    }
}
