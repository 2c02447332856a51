using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties
{
    /// <summary>
    /// A static class providing helpers for UI error handling.
    /// </summary>
    public static class ErrorExtensions
    {
        /// <summary>
        /// A dependency property for setting an error state on the UI element.
        /// </summary>
        public static readonly DependencyProperty HasErrorProperty =
            DependencyProperty.RegisterAttached(
                "HasError",
                typeof(bool),
                typeof(ErrorExtensions),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Sets the error state on the UI element.
        /// </summary>
        /// <param name="element">The UI element.</param>
        /// <param name="value">True if there is an error; false for no error.</param>
        public static void SetHasError(UIElement element, bool value)
        {
            element.SetValue(HasErrorProperty, value);
        }

        /// <summary>
        /// Gets the error state of the UI element.
        /// </summary>
        /// <param name="element">The UI element.</param>
        /// <returns>True if the element has an error; false otherwise.</returns>
        public static bool GetHasError(UIElement element)
        {
            return (bool)element.GetValue(HasErrorProperty);
        }
    }
}
