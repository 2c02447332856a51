/*
 * Attached properties for MenuItem: a ShortcutLabel text and an IsViewModelCheckable flag, plus
 * two string constants. Neither property has a change callback, so they only hold values for menu
 * templates and styles to read. The constants are meant for markup to reference through x:Static.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public class MenuExtensions
{
    public static readonly DependencyProperty ShortcutLabelProperty = DependencyProperty.RegisterAttached("ShortcutLabel", typeof(string), typeof(MenuExtensions), new FrameworkPropertyMetadata(null));
    public static readonly DependencyProperty IsViewModelCheckableProperty = DependencyProperty.RegisterAttached("IsViewModelCheckable", typeof(bool), typeof(MenuExtensions), new FrameworkPropertyMetadata(false));

    public static void SetShortcutLabel(UIElement element, string value)
    {
        element.SetValue(ShortcutLabelProperty, value);
    }

    /// <summary>
    /// This attribute limits designer property lists to MenuItem. The setter still accepts any
    /// UIElement.
    /// </summary>
    [AttachedPropertyBrowsableForType(typeof(MenuItem))]
    public static string GetShortcutLabel(UIElement element)
    {
        return (string)element.GetValue(ShortcutLabelProperty);
    }

    public static void SetIsViewModelCheckable(UIElement element, bool value)
    {
        element.SetValue(IsViewModelCheckableProperty, value);
    }

    [AttachedPropertyBrowsableForType(typeof(MenuItem))]
    public static bool GetIsViewModelCheckable(UIElement element)
    {
        return (bool)element.GetValue(IsViewModelCheckableProperty);
    }

    /// <summary>
    /// Nothing in this class uses these constants; they exist only so markup can refer to them by
    /// name.
    /// </summary>
    public const string SharedSizeIcon = "MenuSharedSizeIcon";
    public const string SharedSizeCheck = "MenuSharedSizeCheck";
}
