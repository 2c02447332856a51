using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties
{
    /// <summary>
    /// A static class providing additional display information to the view templates for an expander.
    /// </summary>
    public class ExpanderExtensions
    {
        /// <summary>
        /// A dependency property for setting the minimum height of the header of an expander.
        /// </summary>
        public static readonly DependencyProperty HeaderHeightProperty = 
                DependencyProperty.RegisterAttached(
                    "HeaderHeight",
                    typeof(double),
                    typeof(ExpanderExtensions),
                    new PropertyMetadata(0.0));

        /// <summary>
        /// Sets the minimum height of the header of an expander.
        /// </summary>
        /// <param name="headerHeight">The element whose header height is to be changed.</param>
        /// <param name="value">The desired header height in pixels.</param>
        public static void SetHeaderHeight(DependencyObject headerHeight, double value)
        {
            headerHeight.SetValue(HeaderHeightProperty, value);
        }

        /// <summary>
        /// Gets the minimum height used for the header of an expander.
        /// </summary>
        /// <param name="headerHeight">The element whose header height is to be retrieved.</param>
        /// <returns>The minimum height of the header in pixels.</returns>
        public static double GetHeaderHeight(DependencyObject headerHeight)
        {
            return (double)headerHeight.GetValue(HeaderHeightProperty);
        }

        /// <summary>
        /// A dependency property for setting the maximum width of the content of an expander.
        /// </summary>
        public static readonly DependencyProperty MaxContentWidthProperty =
                DependencyProperty.RegisterAttached(
                    "MaxContentWidth",
                    typeof(double),
                    typeof(ExpanderExtensions),
                    new PropertyMetadata(0.0));

        /// <summary>
        /// Sets the maximum width of the content of an expander.
        /// </summary>
        /// <param name="maxContentWidth">The element whose maximum width is to be changed.</param>
        /// <param name="value">The desired content width in pixels.</param>
        public static void SetMaxContentWidth(DependencyObject maxContentWidth, double value)
        {
            maxContentWidth.SetValue(MaxContentWidthProperty, value);
        }

        /// <summary>
        /// Gets the maximum width used for the content of an expander.
        /// </summary>
        /// <param name="maxContentWidth">The element whose maximum content width is to be retrieved.</param>
        /// <returns>The maximum width of the content in pixels.</returns>
        public static double GetMaxContentWidth(DependencyObject maxContentWidth)
        {
            return (double)maxContentWidth.GetValue(MaxContentWidthProperty);
        }

        /// <summary>
        /// A dependency property for setting the padding of the header of an expander.
        /// </summary>
        public static readonly DependencyProperty HeaderPaddingProperty =
                DependencyProperty.RegisterAttached(
                    "HeaderPadding",
                    typeof(Thickness),
                    typeof(ExpanderExtensions),
                    new FrameworkPropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Sets the padding of the header of an expander.
        /// </summary>
        /// <param name="element">The element whose header is to be changed.</param>
        /// <param name="value">The new padding.</param>
        public static void SetHeaderPadding(UIElement element, Thickness value)
        {
            element.SetValue(HeaderPaddingProperty, value);
        }

        /// <summary>
        /// Gets the padding of the header of an expander.
        /// </summary>
        /// <param name="element">The element whose header padding is to be retrieved.</param>
        /// <returns>The padding of the header.</returns>
        public static Thickness GetHeaderPadding(UIElement element)
        {
            return (Thickness)element.GetValue(HeaderPaddingProperty);
        }
    }
}
