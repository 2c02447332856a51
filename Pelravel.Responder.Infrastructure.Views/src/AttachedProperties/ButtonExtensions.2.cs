using System;
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties
{
    /// <summary>
    /// A static class providing additional display information to button templates.
    /// </summary>
    public static class ButtonExtensions
    {
        /// <summary>
        /// A dependency property for setting a SVG source to a button. If the
        /// SVG source is not null, the SVG is displayed and content is hidden.
        /// </summary>
        public static readonly DependencyProperty SvgSourceProperty =
            DependencyProperty.RegisterAttached(
                "SvgSource",
                typeof(Uri),
                typeof(ButtonExtensions),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Sets the SVG source.
        /// </summary>
        /// <param name="element">The button.</param>
        /// <param name="value">The SVG source.</param>
        public static void SetSvgSource(UIElement element, Uri value)
        {
            element.SetValue(SvgSourceProperty, value);
        }

        /// <summary>
        /// Gets the SVG source.
        /// </summary>
        /// <param name="element">The button.</param>
        /// <returns>The SVG source that should be rendered in the button.</returns>
        public static Uri GetSvgSource(UIElement element)
        {
            return (Uri)element.GetValue(SvgSourceProperty);
        }

        /// <summary>
        /// A dependency property for setting the square size of the SVG in this
        /// button. Default value is 24.0
        /// </summary>
        public static readonly DependencyProperty SvgSizeProperty =
            DependencyProperty.RegisterAttached(
                "SvgSize",
                typeof(double),
                typeof(ButtonExtensions),
                new FrameworkPropertyMetadata(24.0));

        /// <summary>
        /// Sets the square size of the SVG in this button.
        /// </summary>
        /// <param name="element">The button.</param>
        /// <param name="value">The size.</param>
        public static void SetSvgSize(UIElement element, double value)
        {
            element.SetValue(SvgSizeProperty, value);
        }

        /// <summary>
        /// Gets the square size of the SVG in this button.
        /// </summary>
        /// <param name="element">The button.</param>
        /// <returns>The size of the SVG drawn into this button.</returns>
        public static double GetSvgSize(UIElement element)
        {
            return (double)element.GetValue(SvgSizeProperty);
        }

        /// <summary>
        /// A dependency property for setting the visibility of the arrow that is displayed
        /// in the body of the button. Default value is visible.
        /// </summary>
        public static readonly DependencyProperty ArrowVisibilityProperty =
            DependencyProperty.RegisterAttached(
                "ArrowVisibility",
                typeof(Visibility),
                typeof(ButtonExtensions),
                new FrameworkPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Sets the visibility of the arrow that is displayed in the body of this button.
        /// </summary>
        /// <param name="element">The button.</param>
        /// <param name="value">The visibility.</param>
        public static void SetArrowVisibility(UIElement element, Visibility value)
        {
            element.SetValue(ArrowVisibilityProperty, value);
        }

        /// <summary>
        /// Gets the visibility of the arrow that is displayed in the body of this button.
        /// </summary>
        /// <param name="element">The button.</param>
        /// <returns>The visibility of the arrow drawn into this button.</returns>
        public static Visibility GetArrowVisibility(UIElement element)
        {
            return (Visibility)element.GetValue(ArrowVisibilityProperty);
        }

        /// <summary>
        /// A dependency property to denote if the button is busy loading, searching, etc. Default value is false.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.RegisterAttached(
                "IsBusy",
                typeof(bool),
                typeof(ButtonExtensions),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Sets the value of the IsBusy property.
        /// </summary>
        /// <param name="element">The element to modify.</param>
        /// <param name="value">The value to set.</param>
        public static void SetIsBusy(UIElement element, bool value)
        {
            element.SetValue(IsBusyProperty, value);
        }

        /// <summary>
        /// Gets the value of the IsBusy property.
        /// </summary>
        /// <param name="element">The element to modify.</param>
        public static bool GetIsBusy(UIElement element)
        {
            return (bool)element.GetValue(IsBusyProperty);
        }
    }
}
