/*
 * Pins the header of the topmost visible group above a grouped list box. On each scroll, item
 * change or template load, it finds the first group container that overlaps the header band, shows
 * that group's content in the header, and slides the header up as the group's bottom edge passes
 * under it. Selecting an item scrolls it into view and then corrects the offset so the item is not
 * hidden behind the header. Scrolling also closes any context menu that an item reported as open.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class StickyHeaderList : ListBox
{
    public StickyHeaderList()
    {
    }

    private ScrollViewer _scrollViewer;
    private FrameworkElement _header;
    /// <summary>
    /// Created in FindHeaders and assigned to the header; OffsetHeader moves the header through its
    /// Y value.
    /// </summary>
    private TranslateTransform _headerTransform;
    private ScrollContentPresenter _scrollContentPresenter;

    public static readonly DependencyProperty StickyHeaderContentProperty =
        DependencyProperty.Register(nameof(StickyHeaderContent),
            typeof(object), typeof(StickyHeaderList),
            new PropertyMetadata(default(string)));

    public static readonly DependencyProperty StickyHeaderContentTemplateProperty =
        DependencyProperty.Register(nameof(StickyHeaderContentTemplate),
            typeof(DataTemplate), typeof(StickyHeaderList));

    public static readonly DependencyProperty SearchHeaderTemplateProperty =
        DependencyProperty.Register(nameof(SearchHeaderTemplate),
            typeof(DataTemplate), typeof(StickyHeaderList));

    /// <summary>
    /// IntoView by default; Disabled turns off the scroll and its correction after a selection.
    /// </summary>
    public static readonly DependencyProperty ScrollToSelectedModeProperty =
        DependencyProperty.Register(nameof(ScrollToSelectedMode),
            typeof(ScrollToSelectedMode), typeof(StickyHeaderList),
            new PropertyMetadata(ScrollToSelectedMode.IntoView));

    public static readonly DependencyProperty IsBusyProperty =
        DependencyProperty.Register(nameof(IsBusy), typeof(bool), typeof(StickyHeaderList),
            new PropertyMetadata(false));

    public object StickyHeaderContent
    {
        get => GetValue(StickyHeaderContentProperty);
        set => SetValue(StickyHeaderContentProperty, value);
    }

    public DataTemplate StickyHeaderContentTemplate
    {
        get => (DataTemplate)GetValue(StickyHeaderContentTemplateProperty);
        set => SetValue(StickyHeaderContentTemplateProperty, value);
    }

    public DataTemplate SearchHeaderTemplate
    {
        get => (DataTemplate)GetValue(SearchHeaderTemplateProperty);
        set => SetValue(SearchHeaderTemplateProperty, value);
    }

    public ScrollToSelectedMode ScrollToSelectedMode
    {
        get => (ScrollToSelectedMode)GetValue(ScrollToSelectedModeProperty);
        set => SetValue(ScrollToSelectedModeProperty, value);
    }

    public bool IsBusy
    {
        get => (bool)GetValue(IsBusyProperty);
        set => SetValue(IsBusyProperty, value);
    }

    static StickyHeaderList()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(StickyHeaderList),
            new FrameworkPropertyMetadata(typeof(StickyHeaderList)));
    }


    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // The named ScrollViewer part is needed for the sticky header; without it, none of the
        // header logic runs.
        _scrollViewer = Template.FindName("PART_ScrollViewer", this) as ScrollViewer;
        if (_scrollViewer != null)
        {
            _scrollViewer.Loaded += ScrollViewerOnLoaded;
            _scrollViewer.ScrollChanged += ScrollViewerScrollChanged;
        }

        // Parts inside the ScrollViewer's own template may not exist yet at this point, so the
        // lookup is repeated when the ScrollViewer loads.
        FindHeaders();
        UpdateAllHeaders();
    }

    #region Template loading

    /// <summary>
    /// Items that already are StickyHeaderListItem are used as their own containers; all other
    /// items get a new one.
    /// </summary>
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is StickyHeaderListItem;
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
        return new StickyHeaderListItem();
    }

    private void ScrollViewerOnLoaded(object sender, RoutedEventArgs e)
    {
        FindHeaders();
        UpdateAllHeaders();
        // Restores the selected item's position after loading; an index of 0, or no selection
        // (-1), is left as it is.
        if (SelectedIndex > 0)
        {
            FireAndForgetScrollItemIntoView(SelectedItem, ScrollToSelectedMode);
        }
    }

    private void FindHeaders()
    {
        if (_scrollViewer != null)
        {
            _header = _scrollViewer.Template.FindName("PART_StickyHeader", _scrollViewer) as FrameworkElement;
            _scrollContentPresenter = _scrollViewer.Template.FindName("PART_ScrollContentPresenter", _scrollViewer)
                as ScrollContentPresenter;
            if (_header != null)
            {
                // A fresh transform replaces any previous one each time the parts are looked up.
                _headerTransform = new TranslateTransform();
                _header.RenderTransform = _headerTransform;
            }
        }
    }

    #endregion

    protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
    {
        base.OnItemsChanged(e);
        UpdateAllHeaders();
    }

    protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
    {
        base.OnItemsSourceChanged(oldValue, newValue);
        UpdateAllHeaders();
    }

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        FireAndForgetScrollItemIntoView(SelectedItem, ScrollToSelectedMode);
    }

    private void FireAndForgetScrollItemIntoView(object item, ScrollToSelectedMode mode)
    {
        // Not awaited: the correction runs later on the dispatcher, and any exception stays in the
        // discarded task.
        _ = ScrollItemIntoViewAsync(item, mode);
    }

    private async Task ScrollItemIntoViewAsync(object item, ScrollToSelectedMode mode)
    {
        // Nothing is done when the header part is missing, the mode is Disabled or the selection was
        // cleared.
        if (_scrollViewer != null && _header != null && mode != ScrollToSelectedMode.Disabled && item != null)
        {
            // Adjust the position once layout has caught up with the scroll,
            // so the item's position relative to the header is measured correctly
            var offset = _scrollViewer.VerticalOffset;
            ScrollIntoView(item);
            // Runs at Loaded priority, after the layout pass has placed the container at its new
            // position.
            await Dispatcher.BeginInvoke(() =>
            {
                // Comparing the offset before and after ScrollIntoView shows whether that call
                // actually scrolled.
                var scrollOffsetChanged = !Equals(offset, _scrollViewer.VerticalOffset);
                if (ItemContainerGenerator.ContainerFromItem(item) is ListBoxItem container &&
                    _header.IsVisible)
                {
                    var itemRect = container.GetBoundsRelativeToParent(this);
                    var headerRect = GetHeaderDesiredPosition();
                    // Example: a header band bottom at 30 and an item top at 10 give a difference
                    // of 20, so the offset drops by 20 and the item's top lands at 30, just below
                    // the header. In TopOfView mode after a scroll, an item top at 200 gives -170,
                    // which raises the offset so the item moves up under the header.
                    var showBehindHeader = itemRect.Top < headerRect.Bottom;
                    if (showBehindHeader ||
                        scrollOffsetChanged && ScrollToSelectedMode == ScrollToSelectedMode.TopOfView)
                    {
                        var difference = headerRect.Bottom - itemRect.Top;
                        _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset - difference);
                    }
                }
            }, DispatcherPriority.Loaded);

        }
    }

    private void ScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        // Scrolling moves the item away from its open menu, so the menu is closed first.
        CloseOpenedContextMenu();
        UpdateStickyHeader();
    }

    private void UpdateAllHeaders()
    {
        UpdateStickyHeader();
    }

    private void UpdateStickyHeader()
    {
        if (_header != null)
        {
            var firstVisibleGroupItem = GetFirstVisibleGroupItem();
            if (firstVisibleGroupItem != null)
            {
                _header.Visibility = Visibility.Visible;
                // The header shows the group object held by the group container.
                StickyHeaderContent = firstVisibleGroupItem.Content;
                OffsetHeader(firstVisibleGroupItem);
            }
            else
            {
                ClearStickyHeader();
            }
        }
    }

    /// <summary>
    /// Only reached when _header is set, which also means the transform exists.
    /// </summary>
    private void ClearStickyHeader()
    {
        StickyHeaderContent = null;
        _header.Visibility = Visibility.Collapsed;
        _headerTransform.Y = 0;
    }

    private GroupItem GetFirstVisibleGroupItem()
    {
        if (HasItems)
        {
            var headerPos = GetHeaderDesiredPosition();
            var groupItems = this.FindVisualChildren<GroupItem>();
            // The first group container found whose bounds overlap the header band is the one the
            // header stands for.
            return groupItems.FirstOrDefault(c =>
                c.GetBoundsRelativeToParent(this).IntersectsWith(headerPos));
        }

        return null;
    }

    private void OffsetHeader(GroupItem groupItem)
    {
        if (groupItem != null && _header != null)
        {
            var itemRect = groupItem.GetBoundsRelativeToParent(this);
            var headerRect = GetHeaderDesiredPosition();

            var topDelta = 0.0;
            // Example: a header band bottom at 30 and a group bottom at 20 give a topDelta of 10,
            // so the header shifts 10 up as the next group arrives; while the group reaches past
            // the band, the shift stays 0.
            if (itemRect.Bottom < headerRect.Bottom)
            {
                topDelta = headerRect.Bottom - itemRect.Bottom;
            }

            _headerTransform.Y = -topDelta;
        }
    }

    private Rect GetHeaderDesiredPosition()
    {
        // The band starts at the content presenter's top-left corner, or at the list's own bounds
        // when that part is missing, spans the full width and takes the header's height.
        var contentViewRect = (_scrollContentPresenter ?? (FrameworkElement)this).GetBoundsRelativeToParent(this);
        var headerRect = _header.GetBoundsRelativeToParent(this);

        return new Rect(contentViewRect.X, contentViewRect.Y, contentViewRect.Width, headerRect.Height);
    }

    #region ContextMenu support

    private ContextMenu _openedMenu;

    private void CloseOpenedContextMenu()
    {
        if (_openedMenu != null)
        {
            _openedMenu.IsOpen = false;
            _openedMenu = null;
        }
    }

    internal void OnItemContextMenuOpened(StickyHeaderListItem item)
    {
        // Records the menu that the item opened, so the next scroll can close it.
        if (!Equals(_openedMenu, item.ContextMenu))
        {
            _openedMenu = item.ContextMenu;
        }
    }

    internal void OnItemContextMenuClosed(StickyHeaderListItem item)
    {
        // Cleared only when the closing menu is the recorded one, so a late close from another
        // item does not drop a newer open menu.
        if (Equals(_openedMenu, item.ContextMenu))
        {
            _openedMenu = null;
        }
    }

    #endregion
}
