/*
 * Declares three attached properties that any DependencyObject can carry: a fill brush, a border
 * brush and a border thickness. No change callbacks are registered, and nothing in this class
 * reads the values. The properties only take effect where a style or template binds to them. By
 * default both brushes are null and the thickness is 0.
 */
using System.Windows;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class ProgressBarExtensions
{
    public static readonly DependencyProperty BackgroundFillProperty =
        DependencyProperty.RegisterAttached("BackgroundFill", typeof(Brush), typeof(ProgressBarExtensions), new PropertyMetadata(default(Brush)));

    public static void SetBackgroundFill(DependencyObject element, Brush value)
    {
        element.SetValue(BackgroundFillProperty, value);
    }

    public static Brush GetBackgroundFill(DependencyObject element)
    {
        return (Brush)element.GetValue(BackgroundFillProperty);
    }

    public static readonly DependencyProperty BackgroundBorderBrushProperty =
        DependencyProperty.RegisterAttached("BackgroundBorderBrush", typeof(Brush), typeof(ProgressBarExtensions), new PropertyMetadata(default(Brush)));

    public static void SetBackgroundBorderBrush(DependencyObject element, Brush value)
    {
        element.SetValue(BackgroundBorderBrushProperty, value);
    }

    public static Brush GetBackgroundBorderBrush(DependencyObject element)
    {
        return (Brush)element.GetValue(BackgroundBorderBrushProperty);
    }

    /// <summary>
    /// The default must be boxed as a double. default(double) gives 0.0, which matches the
    /// registered type. An int literal would fail the registration type check.
    /// </summary>
    public static readonly DependencyProperty BackgroundBorderThicknessProperty =
        DependencyProperty.RegisterAttached("BackgroundBorderThickness", typeof(double), typeof(ProgressBarExtensions), new PropertyMetadata(default(double)));

    public static void SetBackgroundBorderThickness(DependencyObject element, double value)
    {
        element.SetValue(BackgroundBorderThicknessProperty, value);
    }

    public static double GetBackgroundBorderThickness(DependencyObject element)
    {
        return (double)element.GetValue(BackgroundBorderThicknessProperty);
    }
}
