/*
 * Holds a name constant and two attached properties for menu items: ShortcutLabel text and an
 * IsViewModelCheckable flag. Both only store values and have no change callbacks.
 */
#nullable enable
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public class MenuExtensions
{
    /// <summary>
    /// A constant string that XAML or code can reference by name instead of repeating the literal.
    /// </summary>
    public const string SharedSizeIcon = "MenuSharedSizeIcon";

    public static readonly DependencyProperty ShortcutLabelProperty = DependencyProperty.RegisterAttached("ShortcutLabel", typeof(string), typeof(MenuExtensions), new FrameworkPropertyMetadata(null));
    public static void SetShortcutLabel(UIElement element, string? value) => element.SetValue(ShortcutLabelProperty, value);
    /// <summary>
    /// The attribute only limits where designers and XAML tooling offer the property; the setter
    /// still accepts any UIElement.
    /// </summary>
    [AttachedPropertyBrowsableForType(typeof(MenuItem))]
    public static string? GetShortcutLabel(UIElement element) => (string?)element.GetValue(ShortcutLabelProperty);

    public static readonly DependencyProperty IsViewModelCheckableProperty = DependencyProperty.RegisterAttached("IsViewModelCheckable", typeof(bool), typeof(MenuExtensions), new FrameworkPropertyMetadata(false));
    public static void SetIsViewModelCheckable(UIElement element, bool value) => element.SetValue(IsViewModelCheckableProperty, value);
    [AttachedPropertyBrowsableForType(typeof(MenuItem))]
    public static bool GetIsViewModelCheckable(UIElement element) => (bool)element.GetValue(IsViewModelCheckableProperty);
}
