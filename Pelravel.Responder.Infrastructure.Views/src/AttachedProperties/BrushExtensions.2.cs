using System.Windows;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties
{
    /// <summary>
    /// A static class for providing a collection of theme-specific brushes.
    /// </summary>
    public static class BrushExtensions
    {
        #region Header Background
        /// <summary>
        /// A dependency property for setting a theme-specific background to a header element.
        /// </summary>
        public static readonly DependencyProperty HeaderBackgroundProperty =
            DependencyProperty.RegisterAttached(
                "HeaderBackground",
                typeof(Brush),
                typeof(BrushExtensions),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Sets the header background.
        /// </summary>
        /// <param name="element">The header element.</param>
        /// <param name="value">The background brush.</param>
        public static void SetHeaderBackground(UIElement element, Brush value)
        {
            element.SetValue(HeaderBackgroundProperty, value);
        }

        /// <summary>
        /// Gets the header background.
        /// </summary>
        /// <param name="element">The header element.</param>
        /// <returns>The background brush.</returns>
        public static Brush GetHeaderBackground(UIElement element)
        {
            return (Brush)element.GetValue(HeaderBackgroundProperty);
        }
        #endregion

        #region Header Border Brush
        /// <summary>
        /// A dependency property for setting a theme-specific border brush to a header element.
        /// </summary>
        public static readonly DependencyProperty HeaderBorderBrushProperty =
            DependencyProperty.RegisterAttached(
                "HeaderBorderBrush",
                typeof(Brush),
                typeof(BrushExtensions),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Sets the header border brush.
        /// </summary>
        /// <param name="element">The header element.</param>
        /// <param name="value">The border brush.</param>
        public static void SetHeaderBorderBrush(UIElement element, Brush value)
        {
            element.SetValue(HeaderBorderBrushProperty, value);
        }

        /// <summary>
        /// Gets the header border brush.
        /// </summary>
        /// <param name="element">The header element.</param>
        /// <returns>The border brush.</returns>
        public static Brush GetHeaderBorderBrush(UIElement element)
        {
            return (Brush)element.GetValue(HeaderBorderBrushProperty);
        }
        #endregion

        #region Header Foreground Brush
        /// <summary>
        /// A dependency property for setting a theme-specific foreground brush to a header element.
        /// </summary>
        public static readonly DependencyProperty HeaderForegroundProperty =
            DependencyProperty.RegisterAttached(
                "HeaderForeground",
                typeof(Brush),
                typeof(BrushExtensions),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Sets the header foreground brush.
        /// </summary>
        /// <param name="element">The header element.</param>
        /// <param name="value">The foreground brush.</param>
        public static void SetHeaderForeground(UIElement element, Brush value)
        {
            element.SetValue(HeaderForegroundProperty, value);
        }

        /// <summary>
        /// Gets the header foreground brush.
        /// </summary>
        /// <param name="element">The header element.</param>
        /// <returns>The foreground brush.</returns>
        public static Brush GetHeaderForeground(UIElement element)
        {
            return (Brush)element.GetValue(HeaderForegroundProperty);
        }
        #endregion

        #region Hover Background
        /// <summary>
        /// A dependency property for setting a theme-specific hover background to a element.
        /// </summary>
        public static readonly DependencyProperty HoverBackgroundProperty =
            DependencyProperty.RegisterAttached(
                "HoverBackground",
                typeof(Brush),
                typeof(BrushExtensions),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Sets the hover background.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The background brush.</param>
        public static void SetHoverBackground(UIElement element, Brush value)
        {
            element.SetValue(HoverBackgroundProperty, value);
        }

        /// <summary>
        /// Gets the hover background.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The hover background brush.</returns>
        public static Brush GetHoverBackground(UIElement element)
        {
            return (Brush)element.GetValue(HoverBackgroundProperty);
        }
        #endregion

        #region Selected Background
        /// <summary>
        /// A dependency property for setting a theme-specific background to a selected element.
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundProperty =
            DependencyProperty.RegisterAttached(
                "SelectedBackground",
                typeof(Brush),
                typeof(BrushExtensions),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Sets the selected background.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The selected background brush.</param>
        public static void SetSelectedBackground(UIElement element, Brush value)
        {
            element.SetValue(SelectedBackgroundProperty, value);
        }

        /// <summary>
        /// Gets the selected background.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The selected background brush.</returns>
        public static Brush GetSelectedBackground(UIElement element)
        {
            return (Brush)element.GetValue(SelectedBackgroundProperty);
        }
        #endregion

        #region Pressed Background
        /// <summary>
        /// A dependency property for setting a theme-specific pressed background to a element.
        /// </summary>
        public static readonly DependencyProperty PressedBackgroundProperty =
            DependencyProperty.RegisterAttached(
                "PressedBackground",
                typeof(Brush),
                typeof(BrushExtensions),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Sets the pressed background.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The background brush.</param>
        public static void SetPressedBackground(UIElement element, Brush value)
        {
            element.SetValue(PressedBackgroundProperty, value);
        }

        /// <summary>
        /// Gets the pressed background.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The pressed background brush.</returns>
        public static Brush GetPressedBackground(UIElement element)
        {
            return (Brush)element.GetValue(PressedBackgroundProperty);
        }
        #endregion

        #region Pressed Border
        /// <summary>
        /// A dependency property for setting a theme-specific pressed border to an element.
        /// </summary>
        public static readonly DependencyProperty PressedBorderProperty =
            DependencyProperty.RegisterAttached(
                "PressedBorder",
                typeof(Brush),
                typeof(BrushExtensions),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Sets the pressed border.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The pressed border brush.</param>
        public static void SetPressedBorder(UIElement element, Brush value)
        {
            element.SetValue(PressedBorderProperty, value);
        }

        /// <summary>
        /// Gets the pressed border.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The pressed border brush.</returns>
        public static Brush GetPressedBorder(UIElement element)
        {
            return (Brush)element.GetValue(PressedBorderProperty);
        }
        #endregion

        #region Selected Foreground
        /// <summary>
        /// A dependency property for setting a theme-specific selected foreground brush to an element.
        /// </summary>
        public static readonly DependencyProperty SelectedForegroundProperty =
            DependencyProperty.RegisterAttached(
                "SelectedForeground",
                typeof(Brush),
                typeof(BrushExtensions),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Sets the selected foreground.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The selected foreground brush.</param>
        public static void SetSelectedForeground(UIElement element, Brush value)
        {
            element.SetValue(SelectedForegroundProperty, value);
        }

        /// <summary>
        /// Gets the selected foreground.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The selected foreground brush.</returns>
        public static Brush GetSelectedForeground(UIElement element)
        {
            return (Brush)element.GetValue(SelectedForegroundProperty);
        }
        #endregion
    }
}
