/*
 * Declares attached brush properties for header, hover, selected and pressed appearances, which
 * any UIElement can carry. Each defaults to null and uses metadata with no options, so a value
 * neither inherits down the tree nor triggers layout or rendering by itself. It takes effect only
 * where a style or template reads it.
 */
using System.Windows;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class BrushExtensions
{
    /// <summary>
    /// Each Set and Get pair is what XAML looks up for the attached syntax, and each accepts any
    /// UIElement rather than a particular control.
    /// </summary>
    public static readonly DependencyProperty HeaderBackgroundProperty = DependencyProperty.RegisterAttached("HeaderBackground", typeof(Brush), typeof(BrushExtensions), new FrameworkPropertyMetadata(null));

    public static void SetHeaderBackground(UIElement element, Brush value)
        => element.SetValue(HeaderBackgroundProperty, value);

    public static Brush GetHeaderBackground(UIElement element)
        => (Brush)element.GetValue(HeaderBackgroundProperty);

    public static readonly DependencyProperty HeaderBorderBrushProperty = DependencyProperty.RegisterAttached("HeaderBorderBrush", typeof(Brush), typeof(BrushExtensions), new FrameworkPropertyMetadata(null));

    public static void SetHeaderBorderBrush(UIElement element, Brush value)
        => element.SetValue(HeaderBorderBrushProperty, value);

    public static Brush GetHeaderBorderBrush(UIElement element)
        => (Brush)element.GetValue(HeaderBorderBrushProperty);

    /// <summary>
    /// HeaderForeground does not inherit, so setting it on a container leaves the value on its
    /// children null.
    /// </summary>
    public static readonly DependencyProperty HeaderForegroundProperty = DependencyProperty.RegisterAttached("HeaderForeground", typeof(Brush), typeof(BrushExtensions), new FrameworkPropertyMetadata(null));

    public static void SetHeaderForeground(UIElement element, Brush value)
        => element.SetValue(HeaderForegroundProperty, value);

    public static Brush GetHeaderForeground(UIElement element)
        => (Brush)element.GetValue(HeaderForegroundProperty);

    /// <summary>
    /// The hover, selected and pressed brushes are independent values. Nothing here falls back from
    /// one to another, so an unset brush reads as null.
    /// </summary>
    public static readonly DependencyProperty HoverBackgroundProperty = DependencyProperty.RegisterAttached("HoverBackground", typeof(Brush), typeof(BrushExtensions), new FrameworkPropertyMetadata(null));

    public static void SetHoverBackground(UIElement element, Brush value)
        => element.SetValue(HoverBackgroundProperty, value);

    public static Brush GetHoverBackground(UIElement element)
        => (Brush)element.GetValue(HoverBackgroundProperty);

    public static readonly DependencyProperty SelectedBackgroundProperty = DependencyProperty.RegisterAttached("SelectedBackground", typeof(Brush), typeof(BrushExtensions), new FrameworkPropertyMetadata(null));

    public static void SetSelectedBackground(UIElement element, Brush value)
        => element.SetValue(SelectedBackgroundProperty, value);

    public static Brush GetSelectedBackground(UIElement element)
        => (Brush)element.GetValue(SelectedBackgroundProperty);

    public static readonly DependencyProperty PressedBackgroundProperty = DependencyProperty.RegisterAttached("PressedBackground", typeof(Brush), typeof(BrushExtensions), new FrameworkPropertyMetadata(null));

    public static void SetPressedBackground(UIElement element, Brush value)
        => element.SetValue(PressedBackgroundProperty, value);

    public static Brush GetPressedBackground(UIElement element)
        => (Brush)element.GetValue(PressedBackgroundProperty);

    /// <summary>
    /// Unlike the other properties, PressedBorder has no Brush suffix in its name, so XAML must
    /// refer to it as BrushExtensions.PressedBorder.
    /// </summary>
    public static readonly DependencyProperty PressedBorderProperty = DependencyProperty.RegisterAttached("PressedBorder", typeof(Brush), typeof(BrushExtensions), new FrameworkPropertyMetadata(null));

    public static void SetPressedBorder(UIElement element, Brush value)
        => element.SetValue(PressedBorderProperty, value);

    public static Brush GetPressedBorder(UIElement element)
        => (Brush)element.GetValue(PressedBorderProperty);

    /// <summary>
    /// SelectedForeground pairs with SelectedBackground. Reading it on an element where it was
    /// never set returns null, because the metadata carries no Inherits flag.
    /// </summary>
    public static readonly DependencyProperty SelectedForegroundProperty = DependencyProperty.RegisterAttached("SelectedForeground", typeof(Brush), typeof(BrushExtensions), new FrameworkPropertyMetadata(null));

  public static void SetSelectedForeground(UIElement element, Brush value)
    => element.SetValue(SelectedForegroundProperty, value);

    public static Brush GetSelectedForeground(UIElement element)
      => (Brush)element.GetValue(SelectedForegroundProperty);
}
