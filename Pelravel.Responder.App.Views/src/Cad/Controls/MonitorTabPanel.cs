/*
 * Lays out TabItem children in one row, giving the selected tab its own desired width and
 * splitting the remaining width equally among the unselected tabs. The measure pass sizes the
 * selected tab first against the whole available size, so its width is known before the others get
 * their share. The arrange pass repeats the same split using the DesiredSize values from measure,
 * so it relies on measure having run with the same selection. The panel's height is that of the
 * tallest tab.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Controls;

public class MonitorTabPanel : Panel
{
    /// <summary>
    /// Registered with AffectsMeasure and AffectsArrange, so changing it on a child triggers a new
    /// layout pass.
    /// </summary>
    public static readonly DependencyProperty IsTabSelectedProperty =  DependencyProperty.RegisterAttached("IsTabSelected",  typeof(bool), typeof(MonitorTabPanel), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

    public static void SetIsTabSelected(UIElement element, bool value) => element.SetValue(IsTabSelectedProperty, value);

    public static bool GetIsTabSelected(UIElement element) => (bool)element.GetValue(IsTabSelectedProperty);

    protected override Size MeasureOverride(Size availableSize)
    {
        if (HasValidSize(availableSize))
        {
            double maxHeight = 0;
            var selectedItem = Children.OfType<TabItem>().FirstOrDefault(x => x.IsSelected);
            var unselectedItems = Children.OfType<TabItem>().Where(x => !x.IsSelected).ToList();

            if (selectedItem != null)
            {
                selectedItem.Measure(availableSize);
                maxHeight = Math.Max(maxHeight, selectedItem.DesiredSize.Height);
            }

            if (unselectedItems.Count > 0)
            {
                var usedWidth = selectedItem?.DesiredSize.Width ?? 0;
                // For example, 600 available with a selected tab wanting 200 and four unselected
                // tabs gives each of them 100.
                var availableWidthPerTab = (availableSize.Width - usedWidth) / unselectedItems.Count;
                var constraint = new Size(availableWidthPerTab, availableSize.Height);
                foreach (var child in unselectedItems)
                {
                    child.Measure(constraint);
                    maxHeight = Math.Max(maxHeight, child.DesiredSize.Height);
                }
            }

            // Reports the full available width rather than the sum of the children, so the panel
            // fills its row.
            return new Size(availableSize.Width, maxHeight);
        }
        // With an infinite or NaN width no child is measured, and the base result is used instead.
        return base.MeasureOverride(availableSize);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        double offset = 0;
        var unselectedCount = Children.OfType<TabItem>().Count(x => !x.IsSelected);
        var selectedWidth = Children.OfType<TabItem>().FirstOrDefault(x => x.IsSelected)?.DesiredSize.Width ?? 0;
        var widthForUnselected = finalSize.Width - selectedWidth;
        // The zero check avoids dividing by zero when the only tab is the selected one.
        var stackedWidth = unselectedCount > 0 ? widthForUnselected / unselectedCount : 0;

        // Every child must be a TabItem, because this loop casts each one.
        foreach (TabItem child in Children)
        {
            if (child.IsSelected)
            {
                child.Arrange(new Rect(offset, 0, child.DesiredSize.Width, child.DesiredSize.Height));
                offset += child.DesiredSize.Width;
            }
            else
            {
                child.Arrange(new Rect(offset, 0, stackedWidth, child.DesiredSize.Height));
                offset += stackedWidth;
            }
        }
        return base.ArrangeOverride(finalSize);
    }

    /// <summary>
    /// Only the width is checked; an infinite height is passed straight to the children.
    /// </summary>
    private bool HasValidSize(Size constraint) => !double.IsNaN(constraint.Width) && !double.IsInfinity(constraint.Width);
}
