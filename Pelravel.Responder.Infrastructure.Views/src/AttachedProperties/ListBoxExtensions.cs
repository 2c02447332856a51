/*
 * Attached properties for ListBox. ScrollToSelected attaches a SelectionChanged handler that
 * scrolls the selected item into view, and its change callback adds or removes that handler. The
 * remaining properties (ShowNoItemContent, NoItemContent, its template and margin, and IsPressed)
 * register no callback: they only hold values that templates, styles or triggers can bind to.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class ListBoxExtensions
{
    /// <summary>
    /// Defaults to false, so no handler is attached until markup sets the property to true.
    /// </summary>
    public static readonly DependencyProperty ScrollToSelectedProperty = DependencyProperty.RegisterAttached("ScrollToSelected", typeof(bool), typeof(ListBoxExtensions), new FrameworkPropertyMetadata(false, OnScrollToSelectedChanged));
    /// <summary>
    /// Holds a flag only; setting it changes nothing by itself.
    /// </summary>
    public static readonly DependencyProperty ShowNoItemContentProperty = DependencyProperty.RegisterAttached("ShowNoItemContent", typeof(bool), typeof(ListBoxExtensions), new FrameworkPropertyMetadata(false));
    /// <summary>
    /// Can be any object, including a string or a view model that NoItemContentTemplate renders.
    /// </summary>
    public static readonly DependencyProperty NoItemContentProperty = DependencyProperty.RegisterAttached("NoItemContent", typeof(object), typeof(ListBoxExtensions), new FrameworkPropertyMetadata(null));
    public static readonly DependencyProperty NoItemContentTemplateProperty = DependencyProperty.RegisterAttached("NoItemContentTemplate", typeof(DataTemplate), typeof(ListBoxExtensions), new FrameworkPropertyMetadata(null));

    /// <summary>
    /// Unlike the other properties, this one uses PropertyMetadata and its accessors accept any
    /// DependencyObject, not only UIElement.
    /// </summary>
    public static readonly DependencyProperty NoItemContentTemplateMarginProperty = DependencyProperty.RegisterAttached(
        "NoItemContentTemplateMargin", 
        typeof(Thickness), 
        typeof(ListBoxExtensions), 
        new PropertyMetadata(default(Thickness)));

    /// <summary>
    /// No code in this class ever sets this flag; its value comes only from whatever assigns it.
    /// </summary>
    public static readonly DependencyProperty IsPressedProperty = DependencyProperty.RegisterAttached("IsPressed", typeof(bool), typeof(ListBoxExtensions), new FrameworkPropertyMetadata(false));

    public static void SetScrollToSelected(UIElement element, bool value)
    {
        element.SetValue(ScrollToSelectedProperty, value);
    }

    public static bool GetScrollToSelected(UIElement element)
    {
        return (bool)element.GetValue(ScrollToSelectedProperty);
    }

    public static void SetShowNoItemContent(UIElement element, bool value)
    {
        element.SetValue(ShowNoItemContentProperty, value);
    }

    public static bool GetShowNoItemContent(UIElement element)
    {
        return (bool)element.GetValue(ShowNoItemContentProperty);
    }

    public static void SetNoItemContent(UIElement element, object? value)
    {
        element.SetValue(NoItemContentProperty, value);
    }

    public static object? GetNoItemContent(UIElement element)
    {
        return element.GetValue(NoItemContentProperty);
    }

    public static void SetNoItemContentTemplate(UIElement element, DataTemplate? value)
    {
        element.SetValue(NoItemContentTemplateProperty, value);
    }

    public static DataTemplate? GetNoItemContentTemplate(UIElement element)
    {
        return (DataTemplate?)element.GetValue(NoItemContentTemplateProperty);
    }

    public static void SetNoItemContentTemplateMargin(DependencyObject element, Thickness value)
    {
        element.SetValue(NoItemContentTemplateMarginProperty, value);
    }

    public static Thickness GetNoItemContentTemplateMargin(DependencyObject element)
    {
        return (Thickness)element.GetValue(NoItemContentTemplateMarginProperty);
    }

    public static void SetIsPressed(UIElement element, bool value)
    {
        element.SetValue(IsPressedProperty, value);
    }

    public static bool GetIsPressed(UIElement element)
    {
        return (bool)element.GetValue(IsPressedProperty);
    }

    private static void OnScrollToSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ListBox listBox)
        {
            // The handler is always removed first, so setting true twice still leaves a single
            // subscription, and setting false leaves none. Removing a handler that was never added
            // does nothing.
            listBox.SelectionChanged -= ListBoxOnSelectionChanged;
            if ((bool)e.NewValue)
            {
                listBox.SelectionChanged += ListBoxOnSelectionChanged;
            }
        }
    }

    private static void ListBoxOnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // The cast holds because the handler is only ever attached to ListBox instances.
        ListBox listBox = (ListBox)sender;

        // A cleared selection gives a null SelectedItem, so nothing scrolls. With several items
        // selected, only SelectedItem (the first one selected) is brought into view.
        if (listBox.SelectedItem != null)
        {
            listBox.ScrollIntoView(listBox.SelectedItem);
        }
    }
}
