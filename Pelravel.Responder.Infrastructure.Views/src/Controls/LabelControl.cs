/*
 * A content control that pairs its Content with a Label. The label's template, style, alignments,
 * orientation and shared size group are exposed as dependency properties. None of these properties
 * has a change callback, so how they are laid out is decided entirely by the default style and
 * template. The control also supplies its own automation peer, so UI Automation sees it as a group
 * named by its label text.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class LabelControl : ContentControl
{
    /// <summary>
    /// Label can be any object. Only a string value becomes the automation name.
    /// </summary>
    public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(nameof(Label), typeof(object), typeof(LabelControl), new PropertyMetadata(null));
    public static readonly DependencyProperty LabelTemplateProperty = DependencyProperty.Register(nameof(LabelTemplate), typeof(DataTemplate), typeof(LabelControl), new PropertyMetadata(null));
    /// <summary>
    /// The label defaults to vertically centred and horizontally stretched.
    /// </summary>
    public static readonly DependencyProperty LabelVerticalContentAlignmentProperty = DependencyProperty.Register(nameof(LabelVerticalContentAlignment), typeof(VerticalAlignment), typeof(LabelControl), new PropertyMetadata(VerticalAlignment.Center));
    public static readonly DependencyProperty LabelHorizontalContentAlignmentProperty = DependencyProperty.Register(nameof(LabelHorizontalContentAlignment), typeof(HorizontalAlignment), typeof(LabelControl), new PropertyMetadata(HorizontalAlignment.Stretch));
    /// <summary>
    /// Defaults to Vertical. The template decides how this orientation arranges label and content.
    /// </summary>
    public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(nameof(Orientation), typeof(Orientation), typeof(LabelControl), new PropertyMetadata(System.Windows.Controls.Orientation.Vertical));
    /// <summary>
    /// A plain string with no validation or change handling in this class. It has an effect only
    /// where the template binds it.
    /// </summary>
    public static readonly DependencyProperty SharedSizeGroupProperty = DependencyProperty.Register(nameof(SharedSizeGroup), typeof(string), typeof(LabelControl), new PropertyMetadata(null));
    public static readonly DependencyProperty LabelStyleProperty = DependencyProperty.Register(nameof(LabelStyle), typeof(Style), typeof(LabelControl), new PropertyMetadata(null));
        
    public object? Label
    {
        get => GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public DataTemplate? LabelTemplate
    {
        get => (DataTemplate?) GetValue(LabelTemplateProperty);
        set => SetValue(LabelTemplateProperty, value);
    }
        
    public VerticalAlignment LabelVerticalContentAlignment
    {
        get => (VerticalAlignment) GetValue(LabelVerticalContentAlignmentProperty);
        set => SetValue(LabelVerticalContentAlignmentProperty, value);
    }
        
    public HorizontalAlignment LabelHorizontalContentAlignment
    {
        get => (HorizontalAlignment) GetValue(LabelHorizontalContentAlignmentProperty);
        set => SetValue(LabelHorizontalContentAlignmentProperty, value);
    }
        
    public Orientation Orientation
    {
        get => (Orientation) GetValue(OrientationProperty);
        set => SetValue(OrientationProperty, value);
    }

    public string? SharedSizeGroup
    {
        get => (string?) GetValue(SharedSizeGroupProperty);
        set => SetValue(SharedSizeGroupProperty, value);
    }
        
    /// <summary>
    /// Declared as non-nullable, but it defaults to null until a style or caller sets it.
    /// </summary>
    public Style LabelStyle
    {
        get => (Style) GetValue(LabelStyleProperty);
        set => SetValue(LabelStyleProperty, value);
    }

    static LabelControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(LabelControl), new FrameworkPropertyMetadata(typeof(LabelControl)));
    }

    /// <summary>
    /// Replaces the default peer so the label text, not the content, supplies the accessible name.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new LabelControlAutomationPeer(this);
    }
}
