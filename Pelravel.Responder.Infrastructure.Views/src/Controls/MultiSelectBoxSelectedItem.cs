using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// Represents an item in the selected items list of a MultiSelectAutoCompleteBox control.
/// </summary>
public class MultiSelectBoxSelectedItem : ContentControl
{
    private readonly IMultiSelectBoxParent _parent;

    /// <summary>
    /// Identifies the <see cref="IsReadOnly"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsReadOnlyProperty =
        DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(MultiSelectBoxSelectedItem),
            new PropertyMetadata(false));

    /// <summary>
    /// Gets or sets the value indicating whether the as-you-type autocomplete text box is read-only.
    /// </summary>
    /// <value>
    /// True if the text box is read-only; otherwise false. The default value is false.
    /// </value>
    public bool IsReadOnly
    {
        get => (bool)GetValue(IsReadOnlyProperty);
        set => SetValue(IsReadOnlyProperty, value);
    }

    /// <summary>
    /// Identifies the CanDelete dependency property.
    /// </summary>
    public static readonly DependencyProperty CanDeleteProperty =
        DependencyProperty.Register("CanDelete", typeof(bool), typeof(MultiSelectBoxSelectedItem),
            new PropertyMetadata(true));

    /// <summary>
    /// Gets or sets a value indicating whether the selected item can be deleted.
    /// </summary>
    /// <value>
    /// <c>true</c> if the selected item can be deleted; otherwise, <c>false</c>.
    /// </value>
    public bool CanDelete
    {
        get => (bool)GetValue(CanDeleteProperty);
        set => SetValue(CanDeleteProperty, value);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MultiSelectBoxSelectedItem"/> class.
    /// </summary>
    /// <param name="parent">The parent object.</param>
    public MultiSelectBoxSelectedItem(IMultiSelectBoxParent parent)
    {
        _parent = parent;
    }

    static MultiSelectBoxSelectedItem()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(MultiSelectBoxSelectedItem),
            new FrameworkPropertyMetadata(typeof(MultiSelectBoxSelectedItem)));
    }

    /// <inheritdoc />
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        if (Template.FindName("PART_Remove", this) is Button removeButton)
        {
            removeButton.Click += RemoveButtonOnClick;
        }
    }

    private void RemoveButtonOnClick(object sender, RoutedEventArgs e)
    {
        _parent?.OnSelectedItemRemoved(this);
    }

    /// <inheritdoc />
    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
        base.OnMouseDown(e);
        Focus();
        e.Handled = true;
    }
}
