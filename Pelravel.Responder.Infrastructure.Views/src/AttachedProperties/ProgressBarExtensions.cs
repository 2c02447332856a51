/*
 * Three attached properties that give a ProgressBar a fill brush, a border brush and a border
 * thickness. None of them has a change callback; they only store values for a control template to
 * bind to. The accessors accept any DependencyObject, so the values can also be set on elements
 * other than ProgressBar.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;
public static class ProgressBarExtensions
{
    /// <summary>
    /// The default is null, so a template bound to this property gets no brush until one is set.
    /// </summary>
    public static readonly DependencyProperty BackgroundFillProperty = 
        DependencyProperty.RegisterAttached("BackgroundFill", typeof(Brush), typeof(ProgressBarExtensions), new PropertyMetadata(null));

    public static void SetBackgroundFill(DependencyObject element, Brush value)
    {
        element.SetValue(BackgroundFillProperty, value);
    }

    public static Brush GetBackgroundFill(DependencyObject element)
    {
        return (Brush)element.GetValue(BackgroundFillProperty);
    }

    /// <summary>
    /// The default is null, like the fill brush.
    /// </summary>
    public static readonly DependencyProperty BackgroundBorderBrushProperty = 
        DependencyProperty.RegisterAttached("BackgroundBorderBrush", typeof(Brush), typeof(ProgressBarExtensions), new PropertyMetadata(null));

    public static void SetBackgroundBorderBrush(DependencyObject element, Brush value)
    {
        element.SetValue(BackgroundBorderBrushProperty, value);
    }

    public static Brush GetBackgroundBorderBrush(DependencyObject element)
    {
        return (Brush)element.GetValue(BackgroundBorderBrushProperty);
    }
    
    /// <summary>
    /// The thickness is a single double rather than a Thickness. The default is written as 0D
    /// because WPF requires the metadata default to match the registered type exactly; an int
    /// literal would make the registration throw.
    /// </summary>
    public static readonly DependencyProperty BackgroundBorderThicknessProperty = 
        DependencyProperty.RegisterAttached("BackgroundBorderThickness", typeof(double), typeof(ProgressBarExtensions), new PropertyMetadata(0D));

    public static void SetBackgroundBorderThickness(DependencyObject element, double value)
    {
        element.SetValue(BackgroundBorderThicknessProperty, value);
    }

    public static double GetBackgroundBorderThickness(DependencyObject element)
    {
        return (double)element.GetValue(BackgroundBorderThicknessProperty);
    }
}
