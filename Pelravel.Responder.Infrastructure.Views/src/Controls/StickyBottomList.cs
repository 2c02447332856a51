/*
 * Keeps a list box pinned to its newest entry and counts entries that arrive while the user has
 * scrolled up, exposing the count and the jump button's visibility as properties. Scroll events
 * record whether the view is at the bottom and which item sits at the bottom edge. Each item
 * addition either follows the new entry to the bottom or adds to the counter. A nested Sync object
 * is shared by several lists: it lets only one loaded, visible list track at a time, stores the
 * last viewed item and the new-item count, and replays them when another list becomes active.
 * While a list is not tracking, its scrolling and counting methods do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Infrastructure_ViewModels = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class StickyBottomList : ListBox
{
    public StickyBottomList()
    {
        Loaded += (_, _) => ScrollSync?.Add(this);
    }

    private ScrollViewer _scrollViewer;
    /// <summary>
    /// True when the vertical offset is within one pixel of the end; it decides whether additions
    /// and height changes keep the view at the bottom.
    /// </summary>
    private bool _isAtBottom;
    private VirtualizingStackPanel _panel;
    /// <summary>
    /// Container last found at the bottom edge, cached so later scroll events can skip the visual
    /// tree search while it stays there.
    /// </summary>
    private FrameworkElement _lastViewedContainer;
    /// <summary>
    /// Set and cleared only by Sync when this list becomes or stops being the active list; while
    /// false, scrolling to the bottom, counting and saving the viewed item are all skipped.
    /// </summary>
    private bool _isTracking;

    public static readonly DependencyProperty ScrollToNewItemVisibilityProperty =
        DependencyProperty.Register(nameof(ScrollToNewItemVisibility),
            typeof(Visibility), typeof(StickyBottomList),
            new PropertyMetadata(Visibility.Collapsed));

    public static readonly DependencyProperty ScrollToNewItemCountProperty =
        DependencyProperty.Register(nameof(ScrollToNewItemCount),
            typeof(int), typeof(StickyBottomList), new PropertyMetadata(0));

    public static readonly DependencyProperty ScrollToNewItemContentProperty =
        DependencyProperty.Register(nameof(ScrollToNewItemContent),
            typeof(object), typeof(StickyBottomList),
            new PropertyMetadata(Infrastructure_ViewModels.Infrastructure_ScrollToBottom));

    public static readonly DependencyProperty ScrollSyncSourceProperty =
        DependencyProperty.RegisterAttached("ScrollSyncSource",
            typeof(Sync), typeof(StickyBottomList),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null));

    public static readonly DependencyProperty ScrollSyncProperty =
        DependencyProperty.Register(nameof(ScrollSync),
            typeof(Sync), typeof(StickyBottomList),
            new PropertyMetadata(OnScrollSyncChanged));

    /// <summary>
    /// The setter is private, so only the control turns the jump button on when an entry arrives
    /// off-screen and off when the bottom is reached.
    /// </summary>
    public Visibility ScrollToNewItemVisibility
    {
        get => (Visibility)GetValue(ScrollToNewItemVisibilityProperty);
        private set => SetValue(ScrollToNewItemVisibilityProperty, value);
    }

    /// <summary>
    /// Incremented once per Add notification while the list is scrolled up, reset to zero at the
    /// bottom, and restored from Sync when the list becomes active.
    /// </summary>
    public int ScrollToNewItemCount
    {
        get => (int)GetValue(ScrollToNewItemCountProperty);
        private set => SetValue(ScrollToNewItemCountProperty, value);
    }

    public object ScrollToNewItemContent
    {
        get => GetValue(ScrollToNewItemContentProperty);
        set => SetValue(ScrollToNewItemContentProperty, value);
    }

    public static void SetScrollSyncSource(UIElement element, Sync value)
    {
        element.SetValue(ScrollSyncSourceProperty, value);
    }

    public static Sync GetScrollSyncSource(UIElement element)
    {
        return (Sync)element.GetValue(ScrollSyncSourceProperty);
    }

    public Sync ScrollSync
    {
        get => (Sync)GetValue(ScrollSyncProperty);
        set => SetValue(ScrollSyncProperty, value);
    }

    /// <summary>
    /// Shared by several lists, it holds the scroll state between them and decides which one is
    /// active.
    /// </summary>
    public class Sync
    {
        /// <summary>
        /// A change of active list runs the hand-over before the field is updated; assigning the
        /// same list again does nothing.
        /// </summary>
        private StickyBottomList ActiveList
        {
            get => _activeList;
            set
            {
                if (!ReferenceEquals(value, _activeList))
                {
                    OnActiveChanged(_activeList, value);
                    _activeList = value;
                }
            }
        }

        private StickyBottomList _activeList;

        public object LastViewedItem { get; set; }
        public object FirstNewItem { get; set; }
        public int NewItemCount { get; set; }

        /// <summary>
        /// The restore is queued on the dispatcher inside SyncScrollPosition, so StartTracking has
        /// already run when it executes, and the list's tracking-guarded scroll calls take effect.
        /// </summary>
        private void OnActiveChanged(StickyBottomList oldValue, StickyBottomList newValue)
        {
            oldValue?.StopTracking();
            newValue?.SyncScrollPosition(LastViewedItem, FirstNewItem, NewItemCount);
            newValue?.StartTracking();
        }

        /// <summary>
        /// The reference-equality set keeps a list that is already registered from getting a second
        /// set of handlers; the active list is chosen again either way.
        /// </summary>
        public void Add(StickyBottomList sbl)
        {
            if (_syncedLists.Add(sbl))
            {
                AddHandlers(sbl);
            }

            SetActiveList();
        }

        private readonly HashSet<StickyBottomList> _syncedLists =
            new HashSet<StickyBottomList>(ReferenceEqualityComparer.Instance);

        /// <summary>
        /// Only one tracker is attached at a time; attaching another unsubscribes the previous one.
        /// </summary>
        private ITrackNewItems _newItemTracker;

        public void AddNewTracker(ITrackNewItems newItemTracker)
        {
            if (_newItemTracker != null)
            {
                _newItemTracker.NewItemReceived -= NewItemTrackerOnNewItemReceived;
            }

            _newItemTracker = newItemTracker;
            _newItemTracker.NewItemReceived += NewItemTrackerOnNewItemReceived;
        }

        /// <summary>
        /// Counts only while no list is active, that is, none is loaded and visible. The first item
        /// is kept until Reset and the count is copied from the tracker, so the next active list
        /// can show the button with that number.
        /// </summary>
        private void NewItemTrackerOnNewItemReceived(object sender, object e)
        {
            if (_activeList == null)
            {
                if (FirstNewItem == null)
                {
                    FirstNewItem = e;
                }
                NewItemCount = _newItemTracker.NewItemCount;
            }
        }

        /// <summary>
        /// Called when the active list reaches its bottom. It clears the saved position so the next
        /// active list opens at the bottom, and it resets the tracker's own count.
        /// </summary>
        public void Reset()
        {
            LastViewedItem = null;
            FirstNewItem = null;
            NewItemCount = 0;
            _newItemTracker?.Reset();
        }

        /// <summary>
        /// Runs on Unloaded. Handlers are detached, and if this list was active, another loaded and
        /// visible list takes over, or none does.
        /// </summary>
        private void Remove(StickyBottomList sbl)
        {
            if (_syncedLists.Remove(sbl))
            {
                RemoveHandlers(sbl);
            }

            if (ReferenceEquals(sbl, ActiveList))
            {
                SetActiveList();
            }
        }

        private void AddHandlers(StickyBottomList sbl)
        {
            sbl.Loaded += StickyBottomListOnLoaded;
            sbl.IsVisibleChanged += StickyBottomListOnIsVisibleChanged;
            sbl.Unloaded += StickyBottomListOnUnloaded;
        }

        private void RemoveHandlers(StickyBottomList sbl)
        {
            sbl.Loaded -= StickyBottomListOnLoaded;
            sbl.IsVisibleChanged -= StickyBottomListOnIsVisibleChanged;
            sbl.Unloaded -= StickyBottomListOnUnloaded;
        }

        private void StickyBottomListOnUnloaded(object sender, RoutedEventArgs e)
        {
            if (sender is StickyBottomList sbl)
            {
                Remove(sbl);
            }
        }

        private void StickyBottomListOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SetActiveList();
        }

        private void StickyBottomListOnLoaded(object sender, RoutedEventArgs e)
        {
            SetActiveList();
        }

        /// <summary>
        /// The current list keeps its role while it is still loaded and visible. Otherwise the
        /// first qualifying list the set yields becomes active, or null, which stops tracking on
        /// the old list.
        /// </summary>
        private void SetActiveList()
        {
            if (ActiveList != null && IsActive(ActiveList))
            {
                return;
            }

            ActiveList = _syncedLists.FirstOrDefault(IsActive);
        }

        private static bool IsActive(StickyBottomList sbl) => sbl.IsLoaded && sbl.IsVisible;
    }

    static StickyBottomList()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(StickyBottomList),
            new FrameworkPropertyMetadata(typeof(StickyBottomList)));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        _scrollViewer = this.FindVisualChild<ScrollViewer>();
        if (_scrollViewer != null)
        {
            _scrollViewer.ScrollChanged += ScrollViewerOnScrollChanged;
            // Has an effect only if this list is already tracking.
            ScrollToBottom();
        }


        // The jump button is optional in the template; without it the list still counts new
        // entries.
        if (Template.FindName("PART_ScrollToNewItemButton", this) is Button scrollToNewItemButton)
        {
            scrollToNewItemButton.Click += ScrollToNewItemButtonOnClick;
        }
    }

    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        base.OnRenderSizeChanged(sizeInfo);

        // Keeps the view pinned when its height changes, such as on a window resize, but only if
        // it was at the bottom before.
        if (sizeInfo.HeightChanged)
        {
            if (_isAtBottom)
            {
                ScrollToBottom();
            }
        }
    }

    private void ScrollToNewItemButtonOnClick(object sender, RoutedEventArgs e)
    {
        // Deferred to ContextIdle so that layout work queued at higher priorities, such as
        // containers for new items, finishes before the scroll.
        Dispatcher.BeginInvoke(ScrollToBottom, DispatcherPriority.ContextIdle);
    }

    private void ScrollViewerOnScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        // The order matters: UpdateLastViewedItem reads the at-bottom flag that this call
        // refreshes.
        UpdateIsAtBottom();
        UpdateLastViewedItem();
    }

    private static void OnScrollSyncChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // A null new value is ignored, so the list stays registered with the previous Sync.
        if (d is StickyBottomList sbl && e.NewValue is Sync sync)
        {
            sbl.InitializeScrollSync(sync);
        }
    }

    private void InitializeScrollSync(Sync sync)
    {
        sync.Add(this);
    }

    private void UpdateLastViewedItem()
    {
        if (!_isTracking || !IsLoaded)
        {
            return;
        }

        // Without a vertical scroll bar, or at the bottom, there is no position to restore. The
        // saved item is cleared, so a list activated later scrolls to the bottom.
        if (_scrollViewer.ComputedVerticalScrollBarVisibility != Visibility.Visible || _isAtBottom)
        {
            _lastViewedContainer = null;
            ScrollSync.LastViewedItem = null;
            return;
        }
        else if (_lastViewedContainer != null && IsAtBottom(_lastViewedContainer))
        {
            return;
        }

        // While the cached container still passes the bottom check, the search is skipped;
        // otherwise the panel is looked up once and reused.
        _panel ??= this.FindVisualChild<VirtualizingStackPanel>();

        // With grouping, the panel's children are group containers, so the group is matched and
        // the data of its first item is saved.
        if (IsGrouping)
        {
            SetLastViewed<GroupItem>(groupItem =>
                groupItem.FindVisualChild<ListBoxItem>()?.DataContext);
        }
        else
        {
            SetLastViewed<ListBoxItem>(item => item.DataContext);
        }
    }

    private bool IsAtBottom(object item)
    {
        return (item as FrameworkElement).IsAtBottomOfContainer(_panel);
    }

    /// <summary>
    /// Saves the first container of type T that IsAtBottom accepts; if none does, the previous item
    /// and container are kept.
    /// </summary>
    private void SetLastViewed<T>(Func<T, object> dataContextExtractor)
        where T : FrameworkElement
    {
        if (_panel == null)
        {
            return;
        }

        if (_panel.FindVisualChildren<T>().FirstOrDefault(IsAtBottom) is { } lastViewedContainer)
        {
            _lastViewedContainer = lastViewedContainer;
            ScrollSync.LastViewedItem = dataContextExtractor(lastViewedContainer);
        }
    }

    protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
    {
        base.OnItemsChanged(e);
        // Only additions matter. At the bottom the list follows the new entry; otherwise the
        // counter grows by one per notification and records the first of its items.
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            if (_isAtBottom)
            {
                ScrollToBottom();
            }
            else
            {
                IncrementNewItemCount(e.NewItems.OfType<object>().First());
            }
        }
    }

    protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
    {
        base.OnItemsSourceChanged(oldValue, newValue);
        // A new source opens at the bottom; a null source leaves the view as it is.
        if (newValue != null)
        {
            ScrollToBottom();
        }
    }

    /// <summary>
    /// Queued at Background so the list's layout is in place first. With a saved item, scrolling to
    /// the top first makes ScrollIntoView reach the item from above, leaving it near the bottom
    /// edge where it was saved, and the button reappears if new items came in meanwhile. Without a
    /// saved item, the list goes to the bottom.
    /// </summary>
    private void SyncScrollPosition(object lastViewedItem, object firstNewItem, int newItemCount)
    {
        Dispatcher.BeginInvoke(() =>
        {
            if (lastViewedItem != null)
            {
                _scrollViewer?.ScrollToTop();
                ScrollIntoView(lastViewedItem);
                ScrollToNewItemVisibility = firstNewItem != null ? Visibility.Visible : Visibility.Collapsed;
                ScrollToNewItemCount = newItemCount;
            }
            else
            {
                ScrollToBottom();
            }
        }, DispatcherPriority.Background);
    }

    /// <summary>
    /// Besides scrolling, this marks the view as at the bottom right away and clears the counter
    /// and the shared state.
    /// </summary>
    private void ScrollToBottom()
    {
        if (_isTracking)
        {
            _scrollViewer?.ScrollToBottom();
            _isAtBottom = true;
            ClearNewItemCount();
        }
    }

    private void UpdateIsAtBottom()
    {
        if (_scrollViewer != null)
        {
            // One pixel of tolerance absorbs fractional offsets: an offset of 499.4 against a
            // scrollable height of 500 differs by 0.6, which counts as the bottom.
            _isAtBottom = Math.Abs(_scrollViewer.VerticalOffset - _scrollViewer.ScrollableHeight) <= 1;

            if (_isAtBottom)
            {
                ClearNewItemCount();
            }
        }
    }

    private void IncrementNewItemCount(object newItem)
    {
        if (_isTracking)
        {
            // FirstNewItem is set only while it is empty, so after a Reset it holds the earliest
            // unseen entry; the count is mirrored into Sync for the next active list.
            var syncList = ScrollSync;
            syncList.FirstNewItem ??= newItem;
            ScrollToNewItemCount++;
            ScrollSync.NewItemCount = ScrollToNewItemCount;
            ScrollToNewItemVisibility = Visibility.Visible;
        }
    }

    private void ClearNewItemCount()
    {
        if (_isTracking)
        {
            ScrollToNewItemCount = 0;
            ScrollToNewItemVisibility = Visibility.Collapsed;
            // Through Sync, this also clears the saved position and the tracker's count.
            ScrollSync.Reset();
        }
    }

    private void StartTracking()
    {
        _isTracking = true;
    }

    private void StopTracking()
    {
        _isTracking = false;
    }
}
