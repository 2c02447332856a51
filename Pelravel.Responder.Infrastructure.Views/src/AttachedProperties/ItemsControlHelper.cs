/*
 * Lets markup append a GroupStyle to an ItemsControl through an attached property, because the
 * control's own GroupStyle collection is read-only and cannot be set directly in a style or
 * setter. Each time the value changes, the change callback adds the new style to that collection.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class ItemsControlHelper
{
    public static readonly DependencyProperty ExtendedGroupStyleProperty = DependencyProperty.RegisterAttached("ExtendedGroupStyle", typeof(GroupStyle), typeof(ItemsControlHelper), new FrameworkPropertyMetadata(null, OnGroupStyleChanged));

    public static void SetExtendedGroupStyle(UIElement element, GroupStyle value)
    {
        element.SetValue(ExtendedGroupStyleProperty, value);
    }

    public static GroupStyle? GetExtendedGroupStyle(UIElement element)
    {
        return (GroupStyle?)element.GetValue(ExtendedGroupStyleProperty);
    }

    /// <summary>
    /// Targets that are not ItemsControls are ignored, and so is a null new value. Each non-null
    /// value is appended, so the collection can end up holding more than one entry.
    /// </summary>
    private static void OnGroupStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ItemsControl itemsControl)
        {
            if (e.NewValue is GroupStyle groupStyle)
            {
                itemsControl.GroupStyle.Add(groupStyle);
            }
        }
    }
}
