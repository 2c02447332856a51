/*
 * Shows each item as a ToastNotification and trims the bound list so it holds no more than Limit
 * entries. Trimming runs after the template is applied, when ItemsSource is replaced and after
 * each addition, and it only acts when ItemsSource is an IList. RemoveToast lets a toast delete
 * its own data item from that same list.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ToastNotificationList : ItemsControl
{
    public static readonly DependencyProperty LimitProperty = DependencyProperty.Register(
        nameof(Limit),
        typeof(int),
        typeof(ToastNotificationList),
        new PropertyMetadata(10));

    public int Limit
    {
        get => (int)GetValue(LimitProperty);
        set => SetValue(LimitProperty, value);
    }

    static ToastNotificationList()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ToastNotificationList),
            new FrameworkPropertyMetadata(typeof(ToastNotificationList)));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        CheckLimit();
    }

    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        // Items that are already ToastNotification instances serve as their own containers; any
        // other item gets a new one.
        return item is ToastNotification;
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
        return new ToastNotification();
    }

    internal void RemoveToast(ToastNotification toast)
    {
        if (ItemsSource is IList list)
        {
            if (list.Contains(toast.DataContext))
            {
                list.Remove(toast.DataContext);
            }
        }
    }

    protected override void OnItemsSourceChanged(IEnumerable? oldValue, IEnumerable? newValue)
    {
        base.OnItemsSourceChanged(oldValue, newValue);
        CheckLimit();
    }

    protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
    {
        base.OnItemsChanged(e);
        // Only additions trigger trimming here.
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            CheckLimit();
        }
    }

    private void CheckLimit()
    {
        if (ItemsSource is IList list)
        {
            // For example, 12 items with Limit 10 gives 2, so the last two source entries are
            // removed; a zero or negative result removes nothing.
            var totalRemove = Items.Count - Limit;
            if (totalRemove > 0)
            {
                for (var i = 0; i < totalRemove; i++)
                {
                    list.RemoveAt(list.Count - 1);
                }
            }
        }
    }
}
