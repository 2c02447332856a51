/*
 * Attached values for tab controls and their items: a loading flag, loading content and its
 * template, header content and its template, and a header margin. None registers a change
 * callback. Setting them therefore has an effect only where a style or template reads them back;
 * the code here only stores and returns the values.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class TabControlExtensions
{
    #region IsUpdating

    /// <summary>
    /// Defaults to false. The flag changes nothing by itself and takes effect only through a
    /// trigger or binding that reads it.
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
    #endregion
    
    #region UpdatingContent
    
    /// <summary>
    /// Typed as object, so any content, whether a view model or an element, can be supplied.
    /// Defaults to null.
    /// </summary>
    public static readonly DependencyProperty UpdatingContentProperty =
        DependencyProperty.RegisterAttached("UpdatingContent", typeof(object), typeof(TabControlExtensions), new FrameworkPropertyMetadata(null));

    public static void SetUpdatingContent(UIElement element, object value)
    {
        element.SetValue(UpdatingContentProperty, value);
    }

    public static object GetUpdatingContent(UIElement element)
    {
        return element.GetValue(UpdatingContentProperty);
    }
    
    #endregion
    
    #region UpdatingContentTemplate

    /// <summary>
    /// Template for UpdatingContent; null by default. The getter casts directly, so a null value
    /// passes through unchanged.
    /// </summary>
    public static readonly DependencyProperty UpdatingContentTemplateProperty =
        DependencyProperty.RegisterAttached("UpdatingContentTemplate", typeof(DataTemplate), typeof(TabControlExtensions), new FrameworkPropertyMetadata(null));

    public static void SetUpdatingContentTemplate(UIElement element, DataTemplate value)
    {
        element.SetValue(UpdatingContentTemplateProperty, value);
    }

    public static DataTemplate GetUpdatingContentTemplate(UIElement element)
    {
        return (DataTemplate)element.GetValue(UpdatingContentTemplateProperty);
    }
    #endregion
    
    #region HeaderContent

    /// <summary>
    /// Extra header content, also typed as object with a null default.
    /// </summary>
    public static readonly DependencyProperty HeaderContentProperty =
        DependencyProperty.RegisterAttached("HeaderContent", typeof(object), typeof(TabControlExtensions), new FrameworkPropertyMetadata(null));

    public static void SetHeaderContent(UIElement element, object value)
    {
        element.SetValue(HeaderContentProperty, value);
    }

    public static object GetHeaderContent(UIElement element)
    {
        return element.GetValue(HeaderContentProperty);
    }
    #endregion
    
    #region HeaderContentTemplate

    /// <summary>
    /// Template for HeaderContent, null by default. The direct cast in the getter passes null
    /// through unchanged.
    /// </summary>
    public static readonly DependencyProperty HeaderContentTemplateProperty =
        DependencyProperty.RegisterAttached("HeaderContentTemplate", typeof(DataTemplate), typeof(TabControlExtensions), new FrameworkPropertyMetadata(null));

    public static void SetHeaderContentTemplate(UIElement element, DataTemplate value)
    {
        element.SetValue(HeaderContentTemplateProperty, value);
    }

    public static DataTemplate GetHeaderContentTemplate(UIElement element)
    {
        return (DataTemplate)element.GetValue(HeaderContentTemplateProperty);
    }
    #endregion
    
    #region HeaderMargin

    /// <summary>
    /// Defaults to zero on all four sides. Thickness is a struct, so each element reads its own
    /// copy of the default.
    /// </summary>
    public static readonly DependencyProperty HeaderMarginProperty =
        DependencyProperty.RegisterAttached(
            "HeaderMargin", typeof(Thickness), typeof(TabControlExtensions),
            new FrameworkPropertyMetadata(new Thickness(0)));

    public static void SetHeaderMargin(UIElement element, Thickness value)
    {
        element.SetValue(HeaderMarginProperty, value);
    }

    public static Thickness GetHeaderMargin(UIElement element)
    {
        return (Thickness)element.GetValue(HeaderMarginProperty);
    }
    #endregion
}
