using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// A FormContentItem represents an item that will represent a collection
/// of controls/views that should be grouped together and display an optional
/// set of footer text of a custom DataTemplate. A FormContentItem is used within
/// a <see cref="FormContent" />
/// </summary>
public class FormContentItem : TreeViewItem
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FormContentItem" /> class.
    /// </summary>
    public FormContentItem()
    {
    }

    /// <summary>
    /// Defines the <see cref="IdProperty" /> property.
    /// </summary>
    public static readonly DependencyProperty IdProperty =
        DependencyProperty.Register(
            nameof(Id), 
            typeof(string), 
            typeof(FormContentItem), 
            new PropertyMetadata(default(string))
        );

    /// <summary>
    /// Gets or sets the id of the FormContentItem.
    /// </summary>
    public string Id
    {
        get => (string)GetValue(IdProperty);
        set => SetValue(IdProperty, value);
    }

    /// <summary>
    /// Defines the <see cref="FooterProperty" /> property.
    /// </summary>
    public static readonly DependencyProperty FooterProperty =
        DependencyProperty.Register(
            nameof(Footer), 
            typeof(object), 
            typeof(FormContentItem),
            new PropertyMetadata(default(object))
        );

    /// <summary>
    /// Gets or sets the footer of the FormContentItem.
    /// </summary>
    public object Footer
    {
        get => GetValue(FooterProperty);
        set => SetValue(FooterProperty, value);
    }

    /// <summary>
    /// Defines the <see cref="FooterContentTemplateProperty" /> property.
    /// </summary>
    public static readonly DependencyProperty FooterContentTemplateProperty =
        DependencyProperty.Register(
            nameof(FooterContentTemplate), 
            typeof(DataTemplate), 
            typeof(FormContentItem), 
            new PropertyMetadata(default(DataTemplate))
        );

    /// <summary>
    /// Gets or sets the footer content template of the parent FormContent object.
    /// </summary>
    public DataTemplate FooterContentTemplate
    {
        get => (DataTemplate)GetValue(FooterContentTemplateProperty);
        set => SetValue(FooterContentTemplateProperty, value);
    }

    /// <summary>
    /// Defines the <see cref="InternalMarginProperty" /> property.
    /// </summary>
    public static readonly DependencyProperty InternalMarginProperty =
        DependencyProperty.Register(
            nameof(InternalMargin), 
            typeof(Thickness), 
            typeof(FormContentItem), 
            new PropertyMetadata(new Thickness(0))
        );

    /// <summary>
    /// Gets or sets the internal margin of the parent FormContent object.
    /// </summary>
    public Thickness InternalMargin
    {
        get => (Thickness)GetValue(InternalMarginProperty);
        set => SetValue(InternalMarginProperty, value);
    }

    static FormContentItem()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(FormContentItem), 
            new FrameworkPropertyMetadata(typeof(FormContentItem))
        );
    }

    /// <inheritdoc />
    protected override DependencyObject GetContainerForItemOverride()
    {
        return new FormContentItem();
    }

    /// <inheritdoc />
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is FormContentItem;
    }

    /// <summary>
    /// Focuses the first element available.
    /// </summary>
    public void FocusFirstItem()
    {
        if (IsLoaded)
        {
            DispatchFocusFirstElement();
            return;
        }

        Loaded += FocusOnLoaded;
    }

    /// <inheritdoc />
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        e.Handled = false;
    }

    private void FocusOnLoaded(object sender, RoutedEventArgs e)
    {
        Loaded -= FocusOnLoaded;
        DispatchFocusFirstElement();
    }

    private void DispatchFocusFirstElement()
    {
        Dispatcher?.BeginInvoke(() => MoveFocus(new TraversalRequest(FocusNavigationDirection.First)), DispatcherPriority.Background);
    }
}
