/*
 * Defines two attached properties, HasError and Error, that screens set on any UIElement so that
 * styles can mark a control as invalid and show an error. No change callbacks are registered, so
 * the class only stores the values.
 */
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class ErrorExtensions
{
    #region HasError Property

    /// <summary>
    /// Default false, so a control counts as error-free until a screen sets the flag.
    /// </summary>
    public static readonly DependencyProperty HasErrorProperty
        = DependencyProperty.RegisterAttached(
            "HasError",
            typeof(bool),
            typeof(ErrorExtensions),
            new FrameworkPropertyMetadata(false));


    public static void SetHasError(UIElement element, bool value)
    {
        element.SetValue(HasErrorProperty, value);
    }

    public static bool GetHasError(UIElement element)
    {
        return (bool)element.GetValue(HasErrorProperty);
    }

    #endregion

    #region Error Property

    /// <summary>
    /// Registered with type string and a null default, meaning no error is attached.
    /// </summary>
    public static readonly DependencyProperty ErrorProperty
        = DependencyProperty.RegisterAttached(
            "Error",
            typeof(string),
            typeof(ErrorExtensions),
            new FrameworkPropertyMetadata(null));


    public static void SetError(UIElement element, string value)
    {
        element.SetValue(ErrorProperty, value);
    }

    public static string GetError(UIElement element)
    {
        return (string)element.GetValue(ErrorProperty);
    }

    #endregion
}
