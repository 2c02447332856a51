/*
 * A ToggleButton that carries an SVG source, three brushes and two pairs of sizes, all as
 * dependency properties, so a style keyed to this type can bind to them in its template. The class
 * has no behaviour of its own beyond registering these properties and pointing WPF at its default
 * style.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class SvgToggleButton : ToggleButton
{
    /// <summary>
    /// The property wrappers only forward to GetValue and SetValue. XAML bindings, styles and
    /// animations set the dependency property directly and skip the wrapper, so any logic added in
    /// a setter would not run for them.
    /// </summary>
    public Uri SvgSource
    {
        get => (Uri)GetValue(SvgSourceProperty);
        set => SetValue(SvgSourceProperty, value);
    }

    /// <summary>
    /// Each of these fields is assigned in the static constructor rather than inline. Because the
    /// static constructor runs before the type is first used, every field holds its registered
    /// property before any wrapper reads it.
    /// </summary>
    public static readonly DependencyProperty SvgSourceProperty;

    public static readonly DependencyProperty ToggleForegroundProperty;

    public static readonly DependencyProperty ToggleBorderBrushProperty;

    public static readonly DependencyProperty ToggleBackgroundProperty;

    public static readonly DependencyProperty SvgWidthProperty;

    public static readonly DependencyProperty SvgHeightProperty;

    public static readonly DependencyProperty EllipseHeightProperty;

    public static readonly DependencyProperty EllipseWidthProperty;

    public Brush ToggleForeground
    {
        get => (Brush)GetValue(ToggleForegroundProperty);
        set => SetValue(ToggleForegroundProperty, value);
    }

    public Brush ToggleBorderBrush
    {
        get => (Brush)GetValue(ToggleBorderBrushProperty);
        set => SetValue(ToggleBorderBrushProperty, value);
    }

    public Brush ToggleBackground
    {
        get => (Brush)GetValue(ToggleBackgroundProperty);
        set => SetValue(ToggleBackgroundProperty, value);
    }

    public double SvgWidth
    {
        get => (double)GetValue(SvgWidthProperty);
        set => SetValue(SvgWidthProperty, value);
    }

    public double SvgHeight
    {
        get => (double)GetValue(SvgHeightProperty);
        set => SetValue(SvgHeightProperty, value);
    }

    public double EllipseHeight
    {
        get => (double)GetValue(EllipseHeightProperty);
        set => SetValue(EllipseHeightProperty, value);
    }

    public double EllipseWidth
    {
        get => (double)GetValue(EllipseWidthProperty);
        set => SetValue(EllipseWidthProperty, value);
    }

    /// <summary>
    /// Registers every property with its default: the Uri and the brushes start at null, the SVG at
    /// 24 x 24 and the ellipse at 36 x 36. The defaults are doubles because the registered type is
    /// double, and an int literal here would fail the type check at registration. The
    /// DefaultStyleKey override makes WPF look up the implicit style keyed on this type instead of
    /// the ToggleButton style, so the template must come from that style.
    /// </summary>
    static SvgToggleButton()
    {
        SvgSourceProperty =  DependencyProperty.Register("SvgSource", typeof(Uri), typeof(SvgToggleButton), new PropertyMetadata(null));
        ToggleForegroundProperty =  DependencyProperty.Register("ToggleForeground", typeof(Brush), typeof(SvgToggleButton), new PropertyMetadata(null));
        ToggleBorderBrushProperty =  DependencyProperty.Register("ToggleBorderBrush", typeof(Brush), typeof(SvgToggleButton), new PropertyMetadata(null));
        ToggleBackgroundProperty =  DependencyProperty.Register("ToggleBackground", typeof(Brush), typeof(SvgToggleButton), new PropertyMetadata(null));
        SvgWidthProperty =  DependencyProperty.Register("SvgWidth", typeof(double), typeof(SvgToggleButton), new PropertyMetadata(24.0));
        SvgHeightProperty =  DependencyProperty.Register("SvgHeight", typeof(double), typeof(SvgToggleButton), new PropertyMetadata(24.0));
        EllipseHeightProperty =  DependencyProperty.Register("EllipseHeight", typeof(double), typeof(SvgToggleButton), new PropertyMetadata(36.0));
        EllipseWidthProperty =  DependencyProperty.Register("EllipseWidth", typeof(double), typeof(SvgToggleButton), new PropertyMetadata(36.0));
        DefaultStyleKeyProperty.OverrideMetadata(  typeof(SvgToggleButton),  new FrameworkPropertyMetadata(typeof(SvgToggleButton)));
    }
}
