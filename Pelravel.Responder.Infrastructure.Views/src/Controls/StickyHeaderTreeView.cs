/*
 * Tree view whose sticky header is the top-level item at the top of its visible area. Each scroll
 * updates StickyHeader, and a change raises the bubbling StickyHeaderChanged event.
 * ScrollToStickyHeader scrolls a top-level item to the top and completes once layout has caught up.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class StickyHeaderTreeView : TreeView
{
    public static readonly RoutedEvent StickyHeaderChangedEvent =
        EventManager.RegisterRoutedEvent(nameof(StickyHeaderChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(StickyHeaderTreeView));

    public static readonly DependencyProperty StickyHeaderProperty =
        DependencyProperty.Register(nameof(StickyHeader), typeof(object), typeof(StickyHeaderTreeView),
            new PropertyMetadata(null, OnStickyHeaderChanged));

    public StickyHeaderTreeView()
    {
        AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanged));
    }

    public event RoutedEventHandler StickyHeaderChanged
    {
        add => AddHandler(StickyHeaderChangedEvent, value);
        remove => RemoveHandler(StickyHeaderChangedEvent, value);
    }

    public object StickyHeader
    {
        get => GetValue(StickyHeaderProperty);
        set => SetValue(StickyHeaderProperty, value);
    }

    public async Task ScrollToStickyHeader(object item)
    {
        var scrollViewer = this.FindVisualChild<ScrollViewer>();
        if (scrollViewer != null && ItemContainerGenerator.ContainerFromItem(item) is FrameworkElement container)
        {
            var top = container.GetBoundsRelativeToParent(scrollViewer).Top;
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + top);
            await Dispatcher.InvokeAsync(UpdateStickyHeader, DispatcherPriority.Loaded);
        }
    }

    private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        UpdateStickyHeader();
    }

    private void UpdateStickyHeader()
    {
        // The first top-level item whose container still reaches below the top edge.
        StickyHeader = Items.Cast<object>().FirstOrDefault(item =>
            ItemContainerGenerator.ContainerFromItem(item) is FrameworkElement { IsVisible: true } container &&
            container.GetBoundsRelativeToParent(this).Bottom > 0);
    }

    private static void OnStickyHeaderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is StickyHeaderTreeView treeView)
        {
            treeView.RaiseEvent(new RoutedEventArgs(StickyHeaderChangedEvent, treeView));
        }
    }
}
