/*
 * Holds layout values for expanders as attached properties with zero defaults: a header height, a
 * maximum content width and a header padding. No change callbacks are registered, so setting them
 * changes nothing by itself; an expander style or template has to read them.
 */
using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public class ExpanderExtensions
{
    /// <summary>
    /// Default 0.0. These accessors take any DependencyObject, while the HeaderPadding accessors
    /// below only accept a UIElement.
    /// </summary>
    public static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.RegisterAttached(
        "HeaderHeight", typeof(double), typeof(ExpanderExtensions), new PropertyMetadata(0.0));

    public static void SetHeaderHeight(DependencyObject headerHeight, double value)
    {
        headerHeight.SetValue(HeaderHeightProperty, value);
    }

    public static double GetHeaderHeight(DependencyObject headerHeight)
    {
        return (double)headerHeight.GetValue(HeaderHeightProperty);
    }

    public static readonly DependencyProperty MaxContentWidthProperty = DependencyProperty.RegisterAttached(
        "MaxContentWidth", typeof(double), typeof(ExpanderExtensions), new PropertyMetadata(0.0));

    public static void SetMaxContentWidth(DependencyObject maxContentWidth, double value)
    {
        maxContentWidth.SetValue(MaxContentWidthProperty, value);
    }

    public static double GetMaxContentWidth(DependencyObject maxContentWidth)
    {
        return (double)maxContentWidth.GetValue(MaxContentWidthProperty);
    }

    /// <summary>
    /// Registered with FrameworkPropertyMetadata and a uniform zero Thickness, so an unset padding
    /// adds no space around the header.
    /// </summary>
    public static readonly DependencyProperty HeaderPaddingProperty = DependencyProperty.RegisterAttached(
        "HeaderPadding", typeof(Thickness), typeof(ExpanderExtensions), new FrameworkPropertyMetadata(new Thickness(0.0)));

    public static void SetHeaderPadding(UIElement element, Thickness value)
    {
        element.SetValue(HeaderPaddingProperty, value);
    }

    public static Thickness GetHeaderPadding(UIElement element)
    {
        return (Thickness)element.GetValue(HeaderPaddingProperty);
    }
}
