/*
 * Keeps a tree-view navigation pane and a scrolling detail pane in step with each other. Tree
 * items that carry a NavigationSectionId register that id in _masterSections. Visible detail
 * elements whose DocumentSectionId is in that list count as sections. Selecting a tree item asks
 * _detailScroller to scroll to its section. A vertical scroll of the detail pane finds the section
 * now at the top and selects its tree item, and _isSelecting stops that selection from starting
 * another scroll. OnApplyTemplate must find the presenters before OnLoaded finds the ScrollViewer
 * and initialises the scroller. AddedDocumentSectionId asks for a one-off scroll to a section and
 * is reset to null once that scroll is queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using Size = System.Windows.Size;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class SectionedMasterDetailsControl : MasterDetailsControl
    {
        private ContentPresenter _masterContent;
        private ContentPresenter _detailContent;
        private ScrollViewer _scrollViewer;
        /// <summary>
        /// Ids registered by navigation items, with no duplicates, in the order they were
        /// registered. A detail element is treated as a section only if its DocumentSectionId
        /// appears here.
        /// </summary>
        private readonly List<string> _masterSections;
        /// <summary>
        /// True only while SelectCurrentNavigationItem sets IsSelected. The Selected event that
        /// follows then updates the scroller's selected section instead of scrolling again.
        /// </summary>
        private bool _isSelecting;
        private readonly SectionedDetailScroller _detailScroller;

        /// <summary>
        /// Binds two-way by default, so the reset to null in ScrollToAddedSection flows back to the
        /// bound source.
        /// </summary>
        public static readonly DependencyProperty AddedDocumentSectionIdProperty =
            DependencyProperty.Register(nameof(AddedDocumentSectionId), typeof(string), typeof(SectionedMasterDetailsControl),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnAddedDocumentSectionIdChanged));

        public static readonly DependencyProperty NavigationSectionIdProperty =
            DependencyProperty.RegisterAttached("NavigationSectionId", typeof(string), typeof(SectionedMasterDetailsControl),
                new FrameworkPropertyMetadata(null, OnNavigationSectionIdChanged));

        public static readonly DependencyProperty DocumentSectionIdProperty =
            DependencyProperty.RegisterAttached("DocumentSectionId", typeof(string), typeof(SectionedMasterDetailsControl),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        public string AddedDocumentSectionId
        {
            get => (string)GetValue(AddedDocumentSectionIdProperty);
            set => SetValue(AddedDocumentSectionIdProperty, value);
        }


        public static void SetNavigationSectionId(UIElement element, string value)
        {
            element.SetValue(NavigationSectionIdProperty, value);
        }

        public static string GetNavigationSectionId(UIElement element)
        {
            return (string)element.GetValue(NavigationSectionIdProperty);
        }

        public static void SetDocumentSectionId(UIElement element, string value)
        {
            element.SetValue(DocumentSectionIdProperty, value);
        }

        public static string GetDocumentSectionId(UIElement element)
        {
            return (string)element.GetValue(DocumentSectionIdProperty);
        }

        static SectionedMasterDetailsControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SectionedMasterDetailsControl), new FrameworkPropertyMetadata(typeof(SectionedMasterDetailsControl)));
        }

        public SectionedMasterDetailsControl()
        {
            _detailScroller = new SectionedDetailScroller();
            _masterSections = new List<string>();
            Loaded += OnLoaded;
            DataContextChanged += OnDataContextChanged;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _masterContent = Template.FindName("PART_MasterContent", this) as ContentPresenter;
            _detailContent = Template.FindName("PART_DetailContent", this) as ContentPresenter;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Registered ids and scroller state belong to the previous data. After this, no detail
            // element counts as a section until navigation ids are registered again.
            _masterSections.Clear();
            _detailScroller.Reset();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The viewer has to be found before Initialise receives it, and the initial scroll
            // needs the initialised scroller.
            FindDocumentScrollViewer();
            _detailScroller.Initialise(_detailContent, _scrollViewer);
            ScrollToInitialSection();
        }

        private void FindDocumentScrollViewer()
        {
            if (_scrollViewer != null)
            {
                // Unhooking first means a repeated Loaded leaves a single handler, even when the
                // same viewer is found again.
                _scrollViewer.ScrollChanged -= ScrollViewerOnScrollChanged;
            }
            _scrollViewer = _detailContent.FindVisualChild<ScrollViewer>();
            _scrollViewer.ScrollChanged += ScrollViewerOnScrollChanged;
        }

        private IEnumerable<FrameworkElement> FindLoadedDocumentSections()
        {
            // Hidden elements fail IsVisible, so the hidden padding item never counts as a section
            // even though it has an id.
            return _detailContent.FindVisualChildren<FrameworkElement>().Where(x => x.IsVisible &&
                                                                                    !string.IsNullOrWhiteSpace(GetDocumentSectionId(x)) &&
                                                                                    _masterSections.Contains(GetDocumentSectionId(x)));
        }

        private static void OnNavigationSectionIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TreeViewItem item)
            {
                // Detaching before attaching keeps repeated id changes from stacking handlers.
                // Only a non-null new id re-hooks the item and updates the owning control's list.
                item.Selected -= NavigationItemOnSelected;
                if (e.NewValue != null)
                {
                    item.Selected += NavigationItemOnSelected;
                    item.FindVisualParent<SectionedMasterDetailsControl>()?.OnNavigationSectionIdChanged((string)e.NewValue, (string)e.OldValue);
                }
            }
        }

        /// <summary>
        /// Swaps the old id for the new one. For example, changing "A" to "B" removes A and appends
        /// B at the end, so the list follows registration order, not tree order.
        /// </summary>
        private void OnNavigationSectionIdChanged(string id, string oldId)
        {
            if (!string.IsNullOrWhiteSpace(oldId) && _masterSections.Contains(oldId))
            {
                _masterSections.Remove(oldId);
            }

            if (!string.IsNullOrWhiteSpace(id) && !_masterSections.Contains(id))
            {
                _masterSections.Add(id);
            }
        }

        private static void NavigationItemOnSelected(object sender, RoutedEventArgs e)
        {
            // Selected bubbles up through ancestor items, so OriginalSource identifies the item
            // that was actually selected rather than the one whose handler runs.
            if (e.OriginalSource is TreeViewItem item)
            {
                item.FindVisualParent<SectionedMasterDetailsControl>()?.OnNavigationItemSelected(item);
            }
        }


        private void OnNavigationItemSelected(TreeViewItem navItem)
        {
            // A user selection scrolls the detail pane. A selection made by
            // SelectCurrentNavigationItem only tells the scroller which section is now current.
            if (!_isSelecting)
            {
                TreeViewItem currentNavigationItem = FindCurrentNavigationItem();
                double currentIndex = GetNavigationIndex(currentNavigationItem);
                double navItemIndex = GetNavigationIndex(navItem);
                // The scroll direction comes from comparing tree positions. With the current item
                // at 2.5 and the target at 2, the direction is Up. With no current item the index
                // is -1, so every target scrolls Down.
                ScrollDirection direction = navItemIndex > currentIndex ? ScrollDirection.Down : ScrollDirection.Up;
                ScrollToSectionOptions options = new ScrollToSectionOptions(direction, ScrollMode.ScrollToTop, false);
                _detailScroller.ScrollToSection(GetNavigationSectionId(navItem), options);
            }
            else
            {
                _detailScroller.UpdateSelectedSection(GetNavigationSectionId(navItem));
            }
        }

        /// <summary>
        /// Turns the item's path in the tree into one double that rises in tree order. It walks up
        /// through each enclosing ItemsControl and records the item's position at each level.
        /// </summary>
        public double GetNavigationIndex(TreeViewItem item)
        {
            if (item != null)
            {
                Stack<int> indexes = new Stack<int>();
                TreeView treeView = item.FindVisualParent<TreeView>();
                ItemsControl ic = item;
                while (ic != null && !Equals(treeView, ic))
                {
                    ItemsControl prevIC = ic;
                    ic = ic.FindVisualParent<ItemsControl>(treeView);

                    // If the element is null, we have reached the highest ItemsControl element and no more can be traversed.
                    if (ic != null)
                    {
                        int index = ic.ItemContainerGenerator.IndexFromContainer(prevIC);
                        // The +1 makes positions 1-based. A first child then adds a nonzero offset
                        // and sorts after its parent instead of equalling it.
                        indexes.Push(index + 1);
                    }
                }

                return ConvertIndexesToValue(indexes);
            }
            return -1;
        }

        /// <summary>
        /// The root index pops first and sets value to r, which gives that root the interval [r,
        /// r+1). Child c lands at value + width*(1-1/(c+1)) and narrows width to its own slot.
        /// Example: root 2 gives 2. Its first child gives 2.5 with width 1/6, and its second child
        /// gives 2.667. The first grandchild under child 1 gives 2.5 + 1/6*0.5 = 2.583, which stays
        /// below 2.667.
        /// </summary>
        private static double ConvertIndexesToValue(Stack<int> indexes)
        {
            int i = 0;
            double value = 0;
            double width = 1;
            while (indexes.Count > 0)
            {
                int index = indexes.Pop();
                if (i == 0)
                {
                    value = index;
                }
                else
                {
                    // Each level is placed inside the interval left by its parent to ensure that we don't overlap to the next index at the same level.
                    value = value + width * (1 - 1.0 / (index + 1));
                    width = width * (1.0 / (index + 1) - 1.0 / (index + 2));
                }

                i++;
            }

            return value;
        }

        private void ScrollViewerOnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // skip scrollchanges that only alter the extent height.
            // otherwise items can move or scroll trigger before we're ready
            if (e.ExtentHeightChange == 0 && e.VerticalChange != 0)
            {
                OnScrollChanged();
            }
        }

        private void OnScrollChanged()
        {
            // Intermediate positions reached while the scroller brings a section into view do not
            // change the tree selection.
            if (!_detailScroller.IsScrollingIntoView)
            {
                SelectCurrentNavigationItem();
            }
        }

        private void SelectCurrentNavigationItem()
        {
            TreeViewItem current = FindCurrentNavigationItem();
            // The handler fires only for an item that is visible and not already selected. The
            // flag wraps the synchronous Selected event so OnNavigationItemSelected takes its
            // update-only branch.
            if (current != null && current.IsVisible && !current.IsSelected)
            {
                _isSelecting = true;
                current.IsSelected = true;
                current.BringIntoView();
                _isSelecting = false;
            }
        }

        private TreeViewItem FindCurrentNavigationItem()
        {
            string anchorId = FindCurrentSectionId();
            if (!string.IsNullOrWhiteSpace(anchorId))
            {
                return _masterContent.FindVisualChildren<TreeViewItem>().FirstOrDefault(x => GetNavigationSectionId(x) == anchorId);
            }

            return null;
        }

        private string FindCurrentSectionId()
        {
            FrameworkElement section = FindSection();
            if (section == null)
                return null;

            return GetDocumentSectionId(section);
        }

        private FrameworkElement FindSection()
        {
            // Picks the last section, in visual-child enumeration order, whose top is at or above
            // the top of the detail bounds. For example, with section tops at 0, 120 and 400 and
            // the list top at 150, the second section is chosen.
            Rect listPos = _detailScroller.GenerateDetailBounds();

            return FindLoadedDocumentSections()
                .LastOrDefault(x => { return SectionIntersects(x, listPos); });
        }

        private bool SectionIntersects(FrameworkElement element, Rect listBounds)
        {
            Rect sectionBounds = _detailScroller.GenerateSectionBounds(element);
            return sectionBounds.Y <= listBounds.Y;
        }

        private static void OnAddedDocumentSectionIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SectionedMasterDetailsControl masterDetails)
            {
                // Every change reaches ScrollToAddedSection, including the reset to null, and that
                // method ignores blank values.
                masterDetails.ScrollToAddedSection();
            }
        }

        private void ScrollToInitialSection()
        {
            // An id set before loading was ignored at the time because IsLoaded was false, so it
            // is handled here. Without one, the tree simply follows the current scroll position.
            if (!string.IsNullOrWhiteSpace(AddedDocumentSectionId))
            {
                ScrollToAddedSection();
                return;
            }

            SelectCurrentNavigationItem();
        }

        private void ScrollToAddedSection()
        {
            if (IsLoaded && !string.IsNullOrWhiteSpace(AddedDocumentSectionId))
            {
                // Syncs the tree to the current position first. The scroll itself is queued at
                // Background priority, so pending work at higher priorities, such as layout, runs
                // first.
                SelectCurrentNavigationItem();
                Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    // The id is read when the queued action runs, so a value set in the meantime
                    // wins. Clearing it re-enters the change callback, which stops at the blank
                    // check.
                    string sectionId = AddedDocumentSectionId;
                    AddedDocumentSectionId = null;
                    ScrollToSectionOptions options = new ScrollToSectionOptions(ScrollDirection.Down, ScrollMode.ScrollIntoView, true);
                    _detailScroller.ScrollToSection(sectionId, options);
                }));
            }
        }
    }
}
