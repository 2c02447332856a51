/*
 * Declares a content control whose dependency properties describe a busy state: a flag, upper and
 * lower busy content each with an optional template, and an overlay brush. The class holds no
 * logic of its own, since every property is a plain GetValue/SetValue wrapper. Any showing or
 * hiding driven by IsBusy therefore comes from the default style, which the static constructor
 * keys to this type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class BusyIndicator : ContentControl
{
    /// <summary>
    /// Defaults to false, so the indicator starts not busy until IsBusy is set or bound.
    /// </summary>
    public static readonly DependencyProperty IsBusyProperty =
        DependencyProperty.Register("IsBusy", typeof (bool), typeof (BusyIndicator), new PropertyMetadata(default(bool)));

    /// <summary>
    /// Registered without metadata, so the content defaults to null.
    /// </summary>
    public static readonly DependencyProperty BusyContentUpperProperty =
        DependencyProperty.Register("BusyContentUpper", typeof (object), typeof (BusyIndicator));

    public static readonly DependencyProperty BusyContentUpperTemplateProperty =
        DependencyProperty.Register("BusyContentUpperTemplate", typeof (DataTemplate), typeof (BusyIndicator), new PropertyMetadata(default(DataTemplate)));

    public static readonly DependencyProperty BusyContentLowerProperty =
        DependencyProperty.Register("BusyContentLower", typeof (object), typeof (BusyIndicator));

    public static readonly DependencyProperty BusyContentLowerTemplateProperty =
        DependencyProperty.Register("BusyContentLowerTemplate", typeof (DataTemplate), typeof (BusyIndicator), new PropertyMetadata(default(DataTemplate)));

    /// <summary>
    /// Transparent by default, so the overlay paints nothing visible unless a brush is supplied.
    /// </summary>
    public static readonly DependencyProperty OverlayBrushProperty =
        DependencyProperty.Register("OverlayBrush", typeof(Brush), typeof(BusyIndicator), new PropertyMetadata(Brushes.Transparent));

    static BusyIndicator()
    {
        // Makes WPF look up the default style keyed to BusyIndicator instead of using
        // ContentControl's, so the control's look comes from a style for this type.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(BusyIndicator), new FrameworkPropertyMetadata(typeof(BusyIndicator)));
    }

    #region Public Properties

    public bool IsBusy
    {
        get => (bool)GetValue(IsBusyProperty);
        set => SetValue(IsBusyProperty, value);
    }

    public object BusyContentUpper
    {
        get => GetValue(BusyContentUpperProperty);
        set => SetValue(BusyContentUpperProperty, value);
    }

    public DataTemplate BusyContentUpperTemplate
    {
        get => (DataTemplate)GetValue(BusyContentUpperTemplateProperty);
        set => SetValue(BusyContentUpperTemplateProperty, value);
    }

    public object BusyContentLower
    {
        get => GetValue(BusyContentLowerProperty);
        set => SetValue(BusyContentLowerProperty, value);
    }

    public DataTemplate BusyContentLowerTemplate
    {
        get => (DataTemplate)GetValue(BusyContentLowerTemplateProperty);
        set => SetValue(BusyContentLowerTemplateProperty, value);
    }

    public Brush OverlayBrush
    {
        get => (Brush) GetValue(OverlayBrushProperty);
        set => SetValue(OverlayBrushProperty, value);
    }
    #endregion
}
