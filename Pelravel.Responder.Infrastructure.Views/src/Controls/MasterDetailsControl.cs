/*
 * A headered content control that adds a Master object, a template for it and a width for its
 * area, all for the default style to use. Beyond registering its default style key, it contains no
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class MasterDetailsControl : HeaderedContentControl
{
    public static readonly DependencyProperty MasterProperty = DependencyProperty.Register(nameof(Master), typeof(object), typeof(MasterDetailsControl), new PropertyMetadata(null));
    public static readonly DependencyProperty MasterTemplateProperty = DependencyProperty.Register(nameof(MasterTemplate), typeof(DataTemplate), typeof(MasterDetailsControl), new PropertyMetadata(null));
    /// <summary>
    /// Defaults to a fixed 340 device-independent pixels. Because the type is GridLength, callers
    /// can also pass Star or Auto lengths.
    /// </summary>
    public static readonly DependencyProperty MasterWidthProperty = DependencyProperty.Register(nameof(MasterWidth), typeof(GridLength), typeof(MasterDetailsControl), new PropertyMetadata(new GridLength(340d)));

    public object Master
    {
        get => GetValue(MasterProperty);
        set => SetValue(MasterProperty, value);
    }

    public DataTemplate MasterTemplate
    {
        get => (DataTemplate)GetValue(MasterTemplateProperty);
        set => SetValue(MasterTemplateProperty, value);
    }
        
    public GridLength MasterWidth
    {
        get => (GridLength)GetValue(MasterWidthProperty);
        set => SetValue(MasterWidthProperty, value);
    }

    static MasterDetailsControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(MasterDetailsControl), new FrameworkPropertyMetadata(typeof(MasterDetailsControl)));
    }
}
