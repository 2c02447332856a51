/*
 * Declares four attached properties that can be set in XAML on elements and read back: a corner
 * radius, a pressed-state border margin, a header margin and a drop-shadow effect. Each property
 * is registered once in a static field. Its static Set and Get pair stores or reads the value on
 * the target element through that field, so a value set in markup under the attribute name is what
 * the getter returns. The DropShadow accessors accept any DependencyObject, while the other three
 * require a UIElement.
 */
using System.Windows;
using System.Windows.Media.Effects;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

/// <summary>
/// Various UI related attached properties.
/// </summary>
public static class UIExtensions
{
    /// <summary>
    /// Registers a dependency property as backing store for the CornerRadius property.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty =
        DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(UIExtensions),
            new FrameworkPropertyMetadata(new CornerRadius()));

    /// <summary>
    /// Registers a dependency property as backing store for the PressedBorderMargin property.
    /// </summary>
    public static readonly DependencyProperty PressedBorderMarginProperty =
        DependencyProperty.RegisterAttached("PressedBorderMargin", typeof(Thickness), typeof(UIExtensions),
            new FrameworkPropertyMetadata(new Thickness()));

    /// <summary>
    /// Registers a dependency property as backing store for the HeaderMarginProperty.
    /// </summary>
    public static readonly DependencyProperty HeaderMarginProperty =
        DependencyProperty.RegisterAttached("HeaderMargin", typeof(Thickness), typeof(UIExtensions),
            new FrameworkPropertyMetadata(null));

    /// <summary>
    /// Registers a dependency property as backing store for the DropShadow property.
    /// </summary>
    public static readonly DependencyProperty DropShadowProperty =
        DependencyProperty.RegisterAttached("DropShadow", typeof(Effect), typeof(UIExtensions),
            new PropertyMetadata(null));

    /// <summary>
    /// Sets the DropShadow property.
    /// </summary>
    public static void SetDropShadow(DependencyObject element, Effect value)
    {
        // Null matches the registered default, so storing it means no effect is attached through
        // this property.
        element.SetValue(DropShadowProperty, value);
    }

    /// <summary>
    /// Gets the DropShadow property.
    /// </summary>
    public static Effect GetDropShadow(DependencyObject element)
    {
        // Returns null for any element where the property was never set, because the registration
        // default is null.
        return (Effect)element.GetValue(DropShadowProperty);
    }

    /// <summary>
    /// Sets the corner radius.
    /// </summary>
    public static void SetCornerRadius(UIElement element, CornerRadius value)
    {
        element.SetValue(CornerRadiusProperty, value);
    }

    /// <summary>
    /// Gets the corner radius.
    /// </summary>
    public static CornerRadius GetCornerRadius(UIElement element)
    {
        // Returns the metadata default, a CornerRadius of 0 on all four corners, when the element
        // has no value set.
        return (CornerRadius)element.GetValue(CornerRadiusProperty);
    }

    /// <summary>
    /// Sets the pressed border margin.
    /// </summary>
    public static void SetPressedBorderMargin(UIElement element, Thickness value)
    {
        element.SetValue(PressedBorderMarginProperty, value);
    }

    /// <summary>
    /// Gets the pressed border margin.
    /// </summary>
    public static Thickness GetPressedBorderMargin(UIElement element)
    {
        // An unset element yields the registered default, a Thickness of 0 on every side.
        return (Thickness)element.GetValue(PressedBorderMarginProperty);
    }

    /// <summary>
    /// Sets the header's margin.
    /// </summary>
    public static void SetHeaderMargin(UIElement element, Thickness value)
    {
        element.SetValue(HeaderMarginProperty, value);
    }

    /// <summary>
    /// Gets the header's margin.
    /// </summary>
    public static Thickness GetHeaderMargin(UIElement element)
    {
        return (Thickness)element.GetValue(HeaderMarginProperty);
    }
}
