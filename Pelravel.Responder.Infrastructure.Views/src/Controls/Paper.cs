/*
 * Content control whose look comes from a theme style keyed to its own type. It adds only two
 * styling values for that style to use: a corner radius, 4 by default, and an optional drop
 * shadow, null by default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class Paper : ContentControl
{
    public static readonly DependencyProperty CornerRadiusProperty =
        DependencyProperty.Register(
            nameof(CornerRadius), 
            typeof(CornerRadius), 
            typeof(Paper),
            new PropertyMetadata(new CornerRadius(4)));

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }


    public static readonly DependencyProperty DropShadowEffectProperty =
        DependencyProperty.Register(
            nameof(DropShadowEffect), 
            typeof(DropShadowEffect), 
            typeof(Paper),
            new PropertyMetadata(null));

    public DropShadowEffect? DropShadowEffect
    {
        get => (DropShadowEffect?)GetValue(DropShadowEffectProperty);
        set => SetValue(DropShadowEffectProperty, value);
    }

    /// <summary>
    /// Points DefaultStyleKey at this type, so WPF looks for a Paper style in the theme resources
    /// instead of using ContentControl's.
    /// </summary>
    static Paper()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Paper), new FrameworkPropertyMetadata(typeof(Paper)));
    }
}
