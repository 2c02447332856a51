/*
 * One entry in the suggestion list: a mouse press on it is reported to its owning
 * BaseAutoCompleteBox, and becoming highlighted scrolls it into view.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class AutoCompleteBoxItem : ContentControl
{
    /// <summary>
    /// Owning box; while it is null, presses on the item are ignored.
    /// </summary>
    internal BaseAutoCompleteBox _parent;

    public static readonly DependencyProperty IsHighlightedProperty = DependencyProperty.Register(nameof(IsHighlighted), typeof(bool), typeof(AutoCompleteBoxItem),
        new PropertyMetadata(false, OnIsHighlightedChanged));

    public bool IsHighlighted
    {
        get => (bool)GetValue(IsHighlightedProperty);
        set => SetValue(IsHighlightedProperty, value);
    }

    static AutoCompleteBoxItem()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(AutoCompleteBoxItem), new FrameworkPropertyMetadata(typeof(AutoCompleteBoxItem)));
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
        base.OnMouseDown(e);
        _parent?.OnItemSelected(this);
    }

    private static void OnIsHighlightedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Only a change to true acts: the newly highlighted item is brought into view, and
        // clearing the flag does nothing.
        if (d is AutoCompleteBoxItem item && item.IsHighlighted)
        {
            item.BringIntoView();
        }
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new AutoCompleteBoxItemAutomationPeer(this);
    }
}
