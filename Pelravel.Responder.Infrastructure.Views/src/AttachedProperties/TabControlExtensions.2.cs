/*
 * Declares six attached properties for a tab control: an updating flag, content and a template to
 * show while updating, header content with its template, and a header margin. None of them has a
 * change callback, so setting a value only stores it. The values take effect only through styles,
 * triggers or bindings that read them. The accessors take a UIElement. The defaults are false,
 * null for the content and template properties, and a zero Thickness.
 */
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class TabControlExtensions
{
    /// <summary>
    /// Without a callback, toggling this flag has no effect unless a trigger or binding in the
    /// control's template reacts to it.
    /// </summary>
    public static readonly DependencyProperty IsUpdatingProperty =
        DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(TabControlExtensions), new FrameworkPropertyMetadata(false));

    public static void SetIsUpdating(UIElement element, bool value)
    {
        element.SetValue(IsUpdatingProperty, value);
    }

    public static bool GetIsUpdating(UIElement element)
    {
        return (bool)element.GetValue(IsUpdatingProperty);
    }

    /// <summary>
    /// Content and template are kept in separate properties, matching the pairing of Content and
    /// ContentTemplate on a ContentPresenter.
    /// </summary>
    public static readonly DependencyProperty UpdatingContentProperty =
        DependencyProperty.RegisterAttached("UpdatingContent", typeof(object), typeof(TabControlExtensions), new FrameworkPropertyMetadata(default(object)));

    public static void SetUpdatingContent(UIElement element, object value)
    {
        element.SetValue(UpdatingContentProperty, value);
    }

    public static object GetUpdatingContent(UIElement element)
    {
        return element.GetValue(UpdatingContentProperty);
    }

    public static readonly DependencyProperty UpdatingContentTemplateProperty =
        DependencyProperty.RegisterAttached("UpdatingContentTemplate", typeof(DataTemplate), typeof(TabControlExtensions), new FrameworkPropertyMetadata(default(DataTemplate)));

    public static void SetUpdatingContentTemplate(UIElement element, DataTemplate value)
    {
        element.SetValue(UpdatingContentTemplateProperty, value);
    }

    public static DataTemplate GetUpdatingContentTemplate(UIElement element)
    {
        return (DataTemplate)element.GetValue(UpdatingContentTemplateProperty);
    }

    /// <summary>
    /// Header content and its template form a second pair, independent of the updating pair.
    /// </summary>
    public static readonly DependencyProperty HeaderContentProperty =
        DependencyProperty.RegisterAttached("HeaderContent", typeof(object), typeof(TabControlExtensions), new FrameworkPropertyMetadata(default(object)));

    public static void SetHeaderContent(UIElement element, object value)
    {
        element.SetValue(HeaderContentProperty, value);
    }

    public static object GetHeaderContent(UIElement element)
    {
        return element.GetValue(HeaderContentProperty);
    }

    public static readonly DependencyProperty HeaderContentTemplateProperty =
        DependencyProperty.RegisterAttached("HeaderContentTemplate", typeof(DataTemplate), typeof(TabControlExtensions), new FrameworkPropertyMetadata(default(DataTemplate)));

    public static void SetHeaderContentTemplate(UIElement element, DataTemplate value)
    {
        element.SetValue(HeaderContentTemplateProperty, value);
    }

    public static DataTemplate GetHeaderContentTemplate(UIElement element)
    {
        return (DataTemplate)element.GetValue(HeaderContentTemplateProperty);
    }

    /// <summary>
    /// Thickness is a struct, so the shared metadata default gives each element its own zero-valued
    /// copy rather than one shared mutable instance.
    /// </summary>
    public static readonly DependencyProperty HeaderMarginProperty =
        DependencyProperty.RegisterAttached("HeaderMargin", typeof(Thickness), typeof(TabControlExtensions), new FrameworkPropertyMetadata(new Thickness()));

    public static void SetHeaderMargin(UIElement element, Thickness value)
    {
        element.SetValue(HeaderMarginProperty, value);
    }

    public static Thickness GetHeaderMargin(UIElement element)
    {
        return (Thickness)element.GetValue(HeaderMarginProperty);
    }
}
