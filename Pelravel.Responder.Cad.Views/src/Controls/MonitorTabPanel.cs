/*
 * Lays out TabItem children in one row: the selected tab takes its natural width and the
 * unselected tabs share the rest equally. Measure sizes the selected tab first, because its width
 * decides the share, and reports the full width with the tallest tab's height. Arrange recomputes
 * the share from the final width and places the tabs left to right in child order. Selection is
 * read from TabItem.IsSelected.
 */
namespace Pelravel.Responder.Cad.Views.Controls;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

public class MonitorTabPanel : Panel
{
    public static readonly DependencyProperty IsTabSelectedProperty = DependencyProperty.RegisterAttached(
        "IsTabSelected",
        typeof(bool),
        typeof(MonitorTabPanel),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

    public static void SetIsTabSelected(UIElement element, bool value)
    {
        element.SetValue(IsTabSelectedProperty, value);
    }

    public static bool GetIsTabSelected(UIElement element)
    {
        return (bool)element.GetValue(IsTabSelectedProperty);
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        if (HasValidSize(availableSize))
        {
            double maxHeight = 0d;
            // Only the first selected tab is measured at its natural width. Children that are not
            // TabItem are ignored here, but arrange casts every child to TabItem.
            var selectedTab = Children.OfType<TabItem>().FirstOrDefault(x => x.IsSelected);
            List<TabItem> unselectedTabs = Children.OfType<TabItem>().Where(x => x.IsSelected is false).ToList();

            if (selectedTab != null)
            {
                selectedTab.Measure(availableSize);
                maxHeight = Math.Max(maxHeight, selectedTab.DesiredSize.Height);
            }

            if (unselectedTabs.Count > 0)
            {
                var selectedSpace = selectedTab?.DesiredSize.Width ?? 0;
                // Example: width 600, a selected tab wanting 200 and four unselected tabs gives
                // each unselected tab 100. The selected tab was measured within the available
                // width, so its desired width can't exceed it and the share is never negative.
                var unselectedSpace = (availableSize.Width - selectedSpace) / unselectedTabs.Count;
                var unselectedSize = new Size(unselectedSpace, availableSize.Height);

                foreach (var tab in unselectedTabs)
                {
                    tab.Measure(unselectedSize);
                    maxHeight = Math.Max(maxHeight, tab.DesiredSize.Height);
                }
            }

            return new Size(availableSize.Width, maxHeight);
        }

        return base.MeasureOverride(availableSize);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        double xOffset = 0;

        var unselectedCount = Children.OfType<TabItem>().Count(x => x.IsSelected is false);
        var selectedTab = Children.OfType<TabItem>().FirstOrDefault(x => x.IsSelected);

        var selectedSpace = selectedTab?.DesiredSize.Width ?? 0;
        var remainingSpace = finalSize.Width - selectedSpace;
        // With no unselected tabs the share is 0, which avoids dividing by zero.
        var unselectedSpace = unselectedCount > 0 ? remainingSpace / unselectedCount : 0;

        foreach (TabItem tab in Children)
        {
            if (tab.IsSelected)
            {
                // Selected tabs keep their desired width; unselected tabs are stretched or
                // squeezed to the share, whatever size they measured.
                tab.Arrange(new Rect(xOffset, 0, tab.DesiredSize.Width, tab.DesiredSize.Height));
                xOffset += tab.DesiredSize.Width;
            }
            else
            {
                tab.Arrange(new Rect(xOffset, 0, unselectedSpace, tab.DesiredSize.Height));
                xOffset += unselectedSpace;
            }
        }

        return base.ArrangeOverride(finalSize);
    }

    private bool HasValidSize(Size constraint)
    {
        return double.IsNaN(constraint.Width) is false && double.IsInfinity(constraint.Width) is false;
    }
}
