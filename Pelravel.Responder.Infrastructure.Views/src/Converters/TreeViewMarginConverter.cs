/*
 * Indents a TreeViewItem by nesting depth: the left margin equals the multiplier times the count
 * of TreeViewItem ancestors up to the TreeView.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;

namespace Pelravel.Responder.Infrastructure.Views.Converters;

/// <summary>
/// Sets the margin of the TreeViewItem.
/// </summary>
public class TreeViewMarginConverter : IValueConverter
{
    public const double DefaultMultiplier = 32.0;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var item = value as TreeViewItem;

        if (item == null)
        {
            return new Thickness(0);
        }

        return new Thickness(GetMultiplier(parameter) * GetDepth(item), 0, 0, 0);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    private static int GetDepth(TreeViewItem item)
    {
        // Starting at -1 makes the item itself count 0, so a child of a top-level item gets depth
        // 1 and a 32 margin by default.
        var depth = -1;

        try
        {
            var temp = item;
            do
            {
                depth += 1;
                temp = FindParentItem(temp);
            } while (temp != null);
        }
        catch (Exception)
        {
            // random exception without info therefore .. ignore it.
        }

        // Any exception from the walk is swallowed and the depth counted up to then is used.
        return System.Math.Max(depth, 0);
    }

    private static TreeViewItem FindParentItem(TreeViewItem child)
    {
        var parent = VisualTreeHelper.GetParent(child);

        // Skips intermediate visuals; reaching the TreeView returns null, which stops the loop in
        // GetDepth.
        while (!(parent is TreeViewItem) && !(parent is TreeView))
        {
            parent = VisualTreeHelper.GetParent(parent);
        }

        return parent as TreeViewItem;
    }

    /// <summary>
    /// Only a boxed double parameter is used; an int or a string falls back to 32.
    /// </summary>
    private static double GetMultiplier(object parameter) => parameter is double value ? value : DefaultMultiplier;
}
