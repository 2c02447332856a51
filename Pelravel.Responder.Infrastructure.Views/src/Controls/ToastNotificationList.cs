/*
 * An items control that hosts toasts, wrapping each item in a ToastNotification unless the item
 * already is one, and caps how many are kept. The cap is enforced by deleting the last entries of
 * a bound IList whenever the source is set, an item is added or the template is applied; items
 * placed directly in Items are never trimmed. RemoveToast is the path a toast uses to delete its
 * own data item when it has no close command.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ToastNotificationList : ItemsControl
{
    static ToastNotificationList()
    {
        // This OverrideMetadata call tells the system that this element wants to provide a style
        // that is different than its base class.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ToastNotificationList),
            new FrameworkPropertyMetadata(typeof(ToastNotificationList)));
    }

    /// <summary>
    /// Defaults to ten; with a limit of zero every item is removed from a bound list.
    /// </summary>
    public static readonly DependencyProperty LimitProperty = DependencyProperty.Register("Limit", typeof(int),
        typeof(ToastNotificationList), new PropertyMetadata(10));

    /// <summary>
    ///     The limit to the number of toasts that can be shown. Only applicable for an <see cref="ItemsControl.ItemsSource" />
    ///     not its <see cref="ItemsControl.Items" />. The newest toasts will replace the bottom toast.
    /// </summary>
    public int Limit
    {
        get => (int)GetValue(LimitProperty);
        set => SetValue(LimitProperty, value);
    }

    /// <summary>When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />.</summary>
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        CheckLimit();
    }

    /// <inheritdoc />
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is ToastNotification;
    }

    /// <inheritdoc />
    protected override DependencyObject GetContainerForItemOverride()
    {
        return new ToastNotification();
    }

    internal void RemoveToast(ToastNotification toast)
    {
        // Removes by the toast's DataContext, which is the data item when the toast was generated
        // as its container; a source that is not an IList, or does not hold the item, is left
        // unchanged.
        if (ItemsSource is IList list && list.Contains(toast.DataContext))
        {
            list.Remove(toast.DataContext);
        }
    }

    protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
    {
        base.OnItemsSourceChanged(oldValue, newValue);
        CheckLimit();
    }

    /// <inheritdoc />
    protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
    {
        base.OnItemsChanged(e);
        // Only an addition can push the count over the limit, so removals, moves and resets are
        // not checked.
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            CheckLimit();
        }
    }

    private void CheckLimit()
    {
        if (ItemsSource is IList list)
        {
            // Counts the generated Items but removes from the end of the source list; e.g. 12
            // items with a Limit of 10 removes the last two, which are the oldest when new toasts
            // are inserted at the front.
            var numRemove = Items.Count - Limit;
            if (numRemove > 0)
            {
                for (var x = 0; x < numRemove; x++)
                {
                    list.RemoveAt(list.Count - 1);
                }
            }
        }
    }

    /// <summary>
    ///     Creates <see cref="T:System.Windows.Automation.Peers.AutomationPeer" /> classes for each <see cref="ToastNotification" />
    ///     contained
    ///     in this <see cref="ItemsControl" /> so that each notification can be read by the narrator.
    /// </summary>
    /// <returns>
    ///     A <see cref="ToastNotificationListAutomationPeer" /> which contains <see cref="AutomationPeer" />
    ///     objects for each <see cref="ToastNotification" />
    /// </returns>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new ToastNotificationListAutomationPeer(this);
    }
}
