using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// Represents an item in the <see cref="MultiContentControl"/>. Inherits from <see cref="ContentControl"/>.
/// </summary>
/// <remarks>
/// The <see cref="MultiContentItem"/> is used in the context of a <see cref="MultiContentControl"/>
/// </remarks>
public class MultiContentItem : ContentControl
{
    /// <summary>
    /// Identifies the <see cref="IsCurrentItem"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsCurrentItemProperty =
        DependencyProperty.Register("IsCurrentItem", typeof(bool), typeof(MultiContentItem),
            new PropertyMetadata(false, OnIsCurrentItemChanged));

    /// <summary>
    /// Gets or sets a value indicating whether the item is the current item within the multi-content control.
    /// </summary>
    /// <value><c>true</c> if <see cref="IsCurrentItem"/> is the current item; otherwise, <c>false</c>.</value>
    public bool IsCurrentItem
    {
        get => (bool)GetValue(IsCurrentItemProperty);
        set => SetValue(IsCurrentItemProperty, value);
    }

    /// <summary>
    /// Initializes static members of the <see cref="MultiContentItem"/> class.
    /// </summary>
    static MultiContentItem()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(MultiContentItem),
            new FrameworkPropertyMetadata(typeof(MultiContentItem)));
    }

    /// <inheritdoc />
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        UpdateVisibility();
        UpdateIsEnabled();
        UpdateIndex();
    }

    private static void OnIsCurrentItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is MultiContentItem multiContentItem)
        {
            multiContentItem.UpdateVisibility();
            multiContentItem.UpdateIsEnabled();
            multiContentItem.UpdateIndex();
        }
    }

    private void UpdateVisibility()
    {
        var isVisible = !ShowCurrentOnly() || IsCurrentItem;
        Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
    }

    private void UpdateIsEnabled()
    {
        var isEnabled = EnableCurrentOnly();
        IsEnabled = !isEnabled || IsCurrentItem;
    }

    private void UpdateIndex()
    {
        Panel.SetZIndex(this, IsCurrentItem ? 1000 : 0);
    }

    private bool ShowCurrentOnly()
    {
        var multiContentControl = this.FindVisualParent<MultiContentControl>();
        return multiContentControl is { ShowCurrentOnly: true };
    }

    private bool EnableCurrentOnly()
    {
        var multiContentControl = this.FindVisualParent<MultiContentControl>();
        return multiContentControl is { EnableCurrentOnly: true };
    }
}
