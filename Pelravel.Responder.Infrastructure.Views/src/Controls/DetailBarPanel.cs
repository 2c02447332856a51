/*
 * Splits one bar row between a title, a row of actions and an overflow menu, which are set through
 * dependency properties and held as this panel's own visual children. Measure first tries every
 * part at natural width. If that does not fit, it frees space by dropping Secondary actions, then
 * shrinks the title to MinTitleWidth, then drops Primary actions, and finally gives the title what
 * is left. The chosen action width goes to DetailBarItemsPanel, whose measure decides which items
 * overflow, and that list becomes entries under one menu item in the overflow menu.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using static System.Math;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class DetailBarPanel : Panel
{
    public static readonly DependencyProperty TitleContentProperty =
        DependencyProperty.Register(nameof(TitleContent),
            typeof(UIElement),
            typeof(DetailBarPanel),
            new FrameworkPropertyMetadata(OnChildChanged));

    public static readonly DependencyProperty ActionContentProperty =
        DependencyProperty.Register(nameof(ActionContent),
            typeof(DetailBarItemsPanel),
            typeof(DetailBarPanel),
            new FrameworkPropertyMetadata(OnChildChanged));

    public static readonly DependencyProperty OverflowMenuProperty =
        DependencyProperty.Register(nameof(OverflowMenu),
            typeof(Menu),
            typeof(DetailBarPanel),
            new FrameworkPropertyMetadata(OnChildChanged));

    public static readonly DependencyProperty MinTitleWidthProperty =
        DependencyProperty.Register(nameof(MinTitleWidth),
            typeof(double),
            typeof(DetailBarPanel),
            new FrameworkPropertyMetadata(320d, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

    /// <summary>
    /// Panel.Children is not used; VisualChildrenCount and GetVisualChild read this collection
    /// instead.
    /// </summary>
    private readonly VisualCollection _visualCollection;
    /// <summary>
    /// Its sub-items mirror the overflowed actions, and it is disabled while there are none.
    /// </summary>
    private MenuItem _overflowMenuItem;
    /// <summary>
    /// The last list turned into menu entries, compared on each measure to skip rebuilding an
    /// identical menu.
    /// </summary>
    private IReadOnlyList<DetailBarItemPresenter> _overflowButtons;

    public UIElement TitleContent
    {
        get => (UIElement)GetValue(TitleContentProperty);
        set => SetValue(TitleContentProperty, value);
    }

    public DetailBarItemsPanel ActionContent
    {
        get => (DetailBarItemsPanel)GetValue(ActionContentProperty);
        set => SetValue(ActionContentProperty, value);
    }

    public Menu OverflowMenu
    {
        get => (Menu)GetValue(OverflowMenuProperty);
        set => SetValue(OverflowMenuProperty, value);
    }

    public double MinTitleWidth
    {
        get => (double)GetValue(MinTitleWidthProperty);
        set => SetValue(MinTitleWidthProperty, value);
    }

    protected override int VisualChildrenCount => _visualCollection.Count;

    public DetailBarPanel()
    {
        _visualCollection = new VisualCollection(this);
    }

    protected override Visual GetVisualChild(int index)
    {
        return _visualCollection[index];
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        // An infinite width, or a missing part, falls back to the base measure, which asks for no
        // space.
        if (HasValidSize(availableSize) && HasChildren)
        {
            // Every pass starts with all parts measured to zero and the overflow menu emptied.
            ResetMeasure();
            var unlimitedSize = new Size(double.PositiveInfinity, availableSize.Height);

            ActionContent.Measure(unlimitedSize);
            var actionWidth = ActionContent.DesiredSize.Width;

            TitleContent.Measure(unlimitedSize);
            var titleWidth = TitleContent.DesiredSize.Width;

            double? overflowWidth = null;

            // Captures overflowWidth, so once it is assigned below, every later call subtracts the
            // menu width; while it is null the menu takes no space.
            double AvailableWidthMinusOverflow() => availableSize.Width - (overflowWidth ?? 0);

            if (ActionContent.IsVisibleAlwaysOverflowActions())
            {
                overflowWidth = MeasureOverflowWidth(availableSize.Height);
            }

            // Example: width 600, title 300, actions 400 made of Never 100, Primary 150 and
            // Secondary 150, menu 40: 600 < 700, so the fallbacks run.
            if (AvailableWidthMinusOverflow() < actionWidth + titleWidth)
            {
                // measure if we can fit the space by moving secondary action items(i.e , minimize button) to overflow menu
                var measureSecondaryActionWidth = ActionContent.MeasureSecondaryActions();

                if (measureSecondaryActionWidth > 0)
                {
                    var actionWidthWithoutSecondaryActions = actionWidth - measureSecondaryActionWidth;

                    overflowWidth ??= MeasureOverflowWidth(availableSize.Height);

                    // In the example: 560 - 300 - 250 = 10, so the actions get 260; the items
                    // panel fits Never and Primary (100, 250) and overflows the Secondary item.
                    var reclaimedSpace = AvailableWidthMinusOverflow() - titleWidth - actionWidthWithoutSecondaryActions;

                    // If every action is Secondary and they are no wider than the menu button, the
                    // menu would save nothing; it is measured to zero and the actions keep their
                    // full width.
                    if (actionWidthWithoutSecondaryActions == 0 && measureSecondaryActionWidth <= overflowWidth)
                    {
                        OverflowMenu.Measure(new Size(0, 0));
                        titleWidth = Max(0, availableSize.Width - actionWidth);
                        return FinishMeasure(availableSize, actionWidth, titleWidth);
                    }

                    actionWidth = actionWidthWithoutSecondaryActions;
                    if (reclaimedSpace > 0)
                    {
                        // The title keeps the natural measure taken above.
                        return FinishMeasure(availableSize, actionWidth + reclaimedSpace);
                    }
                }

                //Measure how Titlebar and max possible actions width by removing primary and secondary actions
                var maxTitleWidth = AvailableWidthMinusOverflow() - actionWidth;

                // The title is squeezed here only if it can stay wider than MinTitleWidth; e.g.
                // 560 - 250 = 310 against the default 320 gives 320, not greater, so Primary items
                // are tried.
                titleWidth = MaxValue(maxTitleWidth, MinTitleWidth);
                if (titleWidth > MinTitleWidth)
                {
                    return FinishMeasure(availableSize, actionWidth, titleWidth);
                }

                //Measure if minimum possible size which can be reclaimed from primary actions(i.e, medbar)
                var measurePrimaryActionWidth = ActionContent.MeasurePrimaryActions();

                if (measurePrimaryActionWidth > 0)
                {
                    overflowWidth ??= MeasureOverflowWidth(availableSize.Height);

                    actionWidth -= measurePrimaryActionWidth;

                    //Measure available space and decide whether to remove primary actions or decrease titleWidth
                    var availableSpaceAfterRemoving = AvailableWidthMinusOverflow() - titleWidth - actionWidth;

                    // With any width left free, the actions take all of it and the
                    // title gets exactly the titleWidth above.
                    if (availableSpaceAfterRemoving > 0)
                    {
                        actionWidth += availableSpaceAfterRemoving;
                        titleWidth = AvailableWidthMinusOverflow() - actionWidth;
                        return FinishMeasure(availableSize, actionWidth, titleWidth);
                    }
                }

                // Last resort: the actions keep only the width left after Primary and Secondary
                // items are removed, and the title takes the rest, clamped at 0.
                titleWidth = AvailableWidthMinusOverflow() - actionWidth;
                titleWidth = Max(0, titleWidth);

                return FinishMeasure(availableSize, actionWidth, titleWidth);
            }

            // Everything fits, but the overflow list is still read, since Always items land there
            // regardless of width.
            UpdateOverflowButtons(ActionContent._overflowButtons);
            return new Size(AvailableWidthMinusOverflow(), GetHeight());
        }

        return base.MeasureOverride(availableSize);
    }

    /// <summary>
    /// A null titleWidth leaves the title's current measure in place; measuring the actions at a
    /// bounded width rebuilds the items panel's overflow list, which is read right after.
    /// </summary>
    private Size FinishMeasure(Size availableSize, double actionWidth, double? titleWidth = null)
    {
        ActionContent.Measure(new Size(actionWidth, availableSize.Height));
        if (titleWidth != null)
        {
            TitleContent.Measure(new Size(titleWidth.Value, availableSize.Height));
        }

        UpdateOverflowButtons(ActionContent._overflowButtons);
        return new Size(availableSize.Width, GetHeight());
    }

    private double MeasureOverflowWidth(double height)
    {
        OverflowMenu.Measure(new Size(double.PositiveInfinity, height));
        return OverflowMenu.DesiredSize.Width;
    }

    private double GetHeight()
    {
        return MaxValue(TitleContent.DesiredSize.Height, ActionContent.DesiredSize.Height);
    }

    private static double MaxValue(params double[] values)
    {
        // NaN counts as 0, e.g. (NaN, 320) gives 320.
        return values.Max(value => double.IsNaN(value) ? 0 : value);
    }

    private void ResetMeasure()
    {
        var emptySize = new Size(0, 0);

        // Needs all three parts and the overflow menu item, so it runs only after HasChildren
        // passed.
        OverflowMenu.Measure(emptySize);
        ActionContent.Measure(emptySize);
        TitleContent.Measure(emptySize);

        ClearOverflow();
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        if (HasChildren)
        {
            // Title at the left with its measured width, actions right-aligned against the menu,
            // menu at the far right; a menu measured to zero lets the actions reach the edge.
            TitleContent.Arrange(new Rect(0, 0, TitleContent.DesiredSize.Width, finalSize.Height));
            ActionContent.Arrange(new Rect(finalSize.Width - (OverflowMenu.DesiredSize.Width + ActionContent.DesiredSize.Width), 0,
                ActionContent.DesiredSize.Width,
                finalSize.Height));
            OverflowMenu.Arrange(new Rect(
                finalSize.Width - OverflowMenu.DesiredSize.Width, 0,
                OverflowMenu.DesiredSize.Width,
                finalSize.Height
            ));
        }

        return finalSize;
    }

    private static void OnChildChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is DetailBarPanel panel)
            panel.OnChildChanged();
    }

    private static bool HasValidSize(Size size)
    {
        return !(size.IsEmpty || double.IsInfinity(size.Width));
    }

    private bool HasChildren =>
        TitleContent != null && ActionContent != null &&
        OverflowMenu != null;

    private void OnChildChanged()
    {
        _visualCollection.Clear();
        (_overflowMenuItem?.Parent as ItemsControl)?.Items.Remove(_overflowMenuItem);
        _overflowMenuItem = null;

        if (TitleContent != null)
        {
            _visualCollection.Add(TitleContent);
        }

        if (ActionContent != null)
        {
            _visualCollection.Add(ActionContent);
        }

        if (OverflowMenu != null)
        {
            // TryFindResource returns null for a missing key, leaving the item unstyled.
            _overflowMenuItem = new MenuItem { Style = TryFindResource("DetailBarOverflowMenuItemStyle") as Style };
            OverflowMenu.Items.Add(_overflowMenuItem);
            _visualCollection.Add(OverflowMenu);
        }

        InvalidateVisual();
    }

    private void UpdateOverflowButtons(IReadOnlyList<DetailBarItemPresenter> buttons)
    {
        // Does nothing until an overflow menu has been set.
        if (_overflowMenuItem != null)
        {
            if (buttons.Count == 0)
            {
                ClearOverflow();
            }
            else
            {
                if (HasButtonUpdates(buttons))
                    RefreshOverflow(buttons);
            }
        }
    }

    private void RefreshOverflow(IReadOnlyList<DetailBarItemPresenter> buttons)
    {
        ClearOverflow();
        foreach (var menuItem in buttons.Select(x => x.ConvertToMenuItem()))
        {
            _overflowMenuItem.Items.Add(menuItem);
        }

        _overflowButtons = buttons;
        _overflowMenuItem.IsEnabled = true;
    }

    private void ClearOverflow()
    {
        foreach (var item in _overflowMenuItem.Items.OfType<MenuItem>())
        {
            BindingOperations.ClearAllBindings(item);//avoids memory leak
            if (item.Icon is SvgIcon icon)            
                BindingOperations.ClearAllBindings(icon);//avoids memory leak            
        }

        _overflowButtons = new List<DetailBarItemPresenter>();
        _overflowMenuItem.Items.Clear();
        _overflowMenuItem.IsEnabled = false;
    }

    private bool HasButtonUpdates(IReadOnlyCollection<DetailBarItemPresenter> buttons)
    {
        // Compares elements in order; null means no list has been stored yet.
        return _overflowButtons == null || !_overflowButtons.SequenceEqual(buttons);
    }

    internal bool ContainsOverflowButton(DetailBarItemPresenter presenter)
    {
        // False before any list was stored and for presenters shown inline.
        return _overflowButtons != null && _overflowButtons.Contains(presenter);
    }
}
