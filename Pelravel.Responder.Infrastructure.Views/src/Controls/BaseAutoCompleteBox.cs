/*
 * Implements a text box with a filtered suggestion dropdown that derived controls complete. Typing
 * into the inner text entry updates Text through a two-way binding. That opens the dropdown,
 * filters the default collection view of the items and moves the view's current item, which is
 * shown by highlighting its container. Opening wraps the view's existing filter with this
 * control's Filter and subscribes to current-item changes; closing restores the original filter
 * and drops the view, so each open starts from a fresh view. Arrow keys move the current item with
 * wrap-around, and Enter or Tab hands the chosen item or converted text to AddItemToSelected,
 * which derived classes override. While open, the control captures the mouse for its subtree, so
 * clicks and wheel turns outside the popup close it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Provides a TextBox with Items (IEnumerable) which appear as "Suggested options" (as a dropdown menu).
    /// Meant to be implemented.
    /// </summary>
    [TemplatePart(Name = "PART_ValueEditor", Type = typeof(AutoCompleteTextEntry))]
    [TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
    [TemplatePart(Name = "PART_ScrollViewer", Type = typeof(ScrollViewer))]
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Valid", GroupName = "ValidationStates")]
    [TemplateVisualState(Name = "InvalidUnfocused", GroupName = "ValidationStates")]
    [TemplateVisualState(Name = "InvalidFocused", GroupName = "ValidationStates")]
    [TemplateVisualState(Name = "DropDownOpened", GroupName = "PopupStates")]
    [TemplateVisualState(Name = "DropDownClosed", GroupName = "PopupStates")]
    public abstract class BaseAutoCompleteBox : ItemsControl
    {
        #region Constant Fields

        /// <summary>
        /// Identifies the <see cref="BaseAutoCompleteBox.IsDropDownOpen"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(nameof(IsDropDownOpen), typeof(bool), typeof(BaseAutoCompleteBox),
            new PropertyMetadata(default(bool), IsDropDownOpenChanged));

        /// <summary>
        /// Identifies the <see cref="BaseAutoCompleteBox.MaxDropDownHeight"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MaxDropDownHeightProperty = DependencyProperty.Register(nameof(MaxDropDownHeight), typeof(double), typeof(BaseAutoCompleteBox),
            new PropertyMetadata(300D));

        /// <summary>
        /// Identifies the <see cref="BaseAutoCompleteBox.ShowWatermark"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowWatermarkProperty = DependencyProperty.Register(nameof(ShowWatermark), typeof(bool), typeof(BaseAutoCompleteBox),
            new PropertyMetadata(default(bool)));

        /// <summary>
        /// Identifies the <see cref="BaseAutoCompleteBox.IsTextFocused"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsTextFocusedProperty = DependencyProperty.Register(nameof(IsTextFocused), typeof(bool), typeof(BaseAutoCompleteBox),
            new PropertyMetadata(default(bool)));

        /// <summary>
        /// Identifies the <see cref="BaseAutoCompleteBox.FilterMemberPath"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FilterMemberPathProperty = DependencyProperty.Register(nameof(FilterMemberPath), typeof(string), typeof(BaseAutoCompleteBox),
            new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="BaseAutoCompleteBox.IsReadOnly"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(BaseAutoCompleteBox),
            new PropertyMetadata(default(bool)));

        /// <summary>
        /// Identifies the <see cref="BaseAutoCompleteBox.Text"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(BaseAutoCompleteBox),
            new PropertyMetadata(null, OnTextChanged));

        /// <summary>
        /// Identifies the <see cref="BaseAutoCompleteBox.AutoSelectEnabled"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AutoSelectEnabledProperty = DependencyProperty.Register(nameof(AutoSelectEnabled), typeof(bool), typeof(BaseAutoCompleteBox),
            new PropertyMetadata(true));

        /// <summary>
        /// Identifies the <see cref="BaseAutoCompleteBox.StringToValueConverter"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StringToValueConverterProperty = DependencyProperty.Register(nameof(StringToValueConverter), typeof(IValueConverter), typeof(BaseAutoCompleteBox),
            new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="BaseAutoCompleteBox.IsOpenSelection"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsOpenSelectionProperty = DependencyProperty.Register(nameof(IsOpenSelection), typeof(bool), typeof(BaseAutoCompleteBox),
            new PropertyMetadata(false));

        /// <summary>
        ///  Identify the CharacterCasing dependency property.
        /// </summary>
        public static readonly DependencyProperty CharacterCasingProperty = DependencyProperty.Register(nameof(CharacterCasing), typeof(System.Windows.Controls.CharacterCasing), typeof(BaseAutoCompleteBox),
            new PropertyMetadata(System.Windows.Controls.CharacterCasing.Normal));

        #endregion

        /// <summary>
        /// Created once in the constructor rather than found in the template, so its bindings and
        /// event handlers exist before any template is applied and stay the same across template
        /// changes.
        /// </summary>
        internal readonly AutoCompleteTextEntry
            TextEntry;

        /// <summary>
        /// The default view of ItemsSource while the dropdown is open. It is null when the dropdown
        /// is closed or after ItemsSource changes, and every helper that moves the current item
        /// does nothing while it is null.
        /// </summary>
        protected ICollectionView _view;

        /// <summary>
        /// The filter the view had before SetUpFilter wrapped it. ClearFilter puts it back, so the
        /// shared default view keeps its own filtering after the dropdown closes.
        /// </summary>
        private Predicate<object> _viewFilter;
        private Popup _popup;
        private ScrollViewer _scrollViewer;
        private VirtualizingStackPanel _itemsPanelHost;
        private AutoCompleteButton _toggleButton;
        /// <summary>
        /// Re-entrancy flag for RunIfNotUpdating.
        /// </summary>
        private bool _isUpdating;
        /// <summary>
        /// When false, typed text does not narrow plain items, and IFilterable items receive null
        /// text. It becomes true when the dropdown opens by typing or arrow keys, and false when it
        /// opens by the toggle button or after any close.
        /// </summary>
        private bool _isFilteringEnabled;

        #region Dependency Properties

        /// <summary>
        /// Gets or sets a value indicating whether the drop-down is currently open.
        /// This is a dependency property.
        /// </summary>
        public bool IsDropDownOpen
        {
            get => (bool) GetValue(IsDropDownOpenProperty);
            set => SetValue(IsDropDownOpenProperty, value);
        }

        /// <summary>
        /// Gets or sets the maximum height for the drop-down menu.
        /// This is a dependency property.
        /// </summary>
        public double MaxDropDownHeight
        {
            get => (double) GetValue(MaxDropDownHeightProperty);
            set => SetValue(MaxDropDownHeightProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the watermark is visible.
        /// This is a dependency property.
        /// </summary>
        public bool ShowWatermark
        {
            get => (bool) GetValue(ShowWatermarkProperty);
            set => SetValue(ShowWatermarkProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text is focused.
        /// This is a dependency property.
        /// </summary>
        public bool IsTextFocused
        {
            get => (bool) GetValue(IsTextFocusedProperty);
            set => SetValue(IsTextFocusedProperty, value);
        }

        /// <summary>
        /// Gets or sets the member path to obtain the item for filtering.
        /// This is a dependency property.
        /// </summary>
        public string FilterMemberPath
        {
            get => (string) GetValue(FilterMemberPathProperty);
            set => SetValue(FilterMemberPathProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user can make changes to the value of the <seealso cref="Text" />
        /// This is a dependency property.
        /// </summary>
        public bool IsReadOnly
        {
            get => (bool) GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        /// <summary>
        /// Gets or sets the text value.
        /// </summary>
        public string? Text
        {
            get => (string) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether items are automatically selected when entering text.
        /// This is a dependency property.
        /// </summary>
        public bool AutoSelectEnabled
        {
            get => (bool) GetValue(AutoSelectEnabledProperty);
            set => SetValue(AutoSelectEnabledProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating if/how strings should be converted to object.
        /// This is a dependency property.
        /// </summary>
        public IValueConverter StringToValueConverter
        {
            get => (IValueConverter) GetValue(StringToValueConverterProperty);
            set => SetValue(StringToValueConverterProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether new values are able to be entered.
        /// This is a dependency property.
        /// </summary>
        public bool IsOpenSelection
        {
            get => (bool) GetValue(IsOpenSelectionProperty);
            set => SetValue(IsOpenSelectionProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating the characters casing of the <seealso cref="Text" />
        /// This is a dependency property.
        /// </summary>
        public System.Windows.Controls.CharacterCasing CharacterCasing
        {
            get => (System.Windows.Controls.CharacterCasing) GetValue(CharacterCasingProperty);
            set => SetValue(CharacterCasingProperty, value);
        }

        #endregion

        /// <summary>
        /// Reads the non-public ItemsControl.ItemsHost by reflection and caches it. The result is
        /// null if that property isn't found or the panel is not a VirtualizingStackPanel, so
        /// callers use null-conditional access. OnApplyTemplate clears the cache because a new
        /// template brings a new panel.
        /// </summary>
        protected VirtualizingStackPanel ItemsPanelHost
        {
            get
            {
                if (_itemsPanelHost is null)
                {
                    PropertyInfo itemsPanel = typeof(ItemsControl).GetProperty("ItemsHost", BindingFlags.NonPublic | BindingFlags.Instance);
                    _itemsPanelHost = itemsPanel?.GetValue(this) as VirtualizingStackPanel;
                }

                return _itemsPanelHost;
            }
        }

        #region Protected Properties

        /// <summary>
        /// Keyboard focus lives in the inner TextEntry, not in this ItemsControl, so the base
        /// class's focus-dependent behavior is keyed to the entry.
        /// </summary>
        protected override bool HasEffectiveKeyboardFocus => TextEntry?.HasFocus is true;

        #endregion

        /// <summary>
        /// Binds the entry's IsReadOnly and CharacterCasing one way from this control, and its Text
        /// two way. Every keystroke therefore writes Text at once and reaches both OnTextChanged
        /// and TextEntryOnTextChanged. Filtering starts enabled.
        /// </summary>
        protected BaseAutoCompleteBox()
        {
            _isFilteringEnabled = true;
            TextEntry = new AutoCompleteTextEntry();
            TextEntry.SetBinding(TextBoxBase.IsReadOnlyProperty, CreateReadOnlyBinding());
            TextEntry.SetBinding(System.Windows.Controls.TextBox.TextProperty, CreateTextBinding());
            TextEntry.SetBinding(System.Windows.Controls.TextBox.CharacterCasingProperty, CreateCharacterCasingBinding());
            TextEntry.GotFocus += TextEntryOnGotFocus;
            TextEntry.LostFocus += TextEntryOnLostFocus;
            TextEntry.TextChanged += TextEntryOnTextChanged;
        }

        #region Template Methods

        /// <summary>
        /// The entry's template is applied first, then the popup, scroll viewer and toggle button
        /// parts are looked up. A missing part leaves its field null, and every user of those
        /// fields checks for null. The initial visual state is set without transitions so it
        /// appears at once.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            TextEntry.ApplyTemplate();

            _itemsPanelHost = null;
            _popup = Template.FindName("PART_Popup", this) as Popup;
            _scrollViewer = Template.FindName("PART_ScrollViewer", this) as ScrollViewer;
            _toggleButton = Template.FindName("PART_ToggleButton", this) as AutoCompleteButton;

            if (_toggleButton is not null)
            {
                _toggleButton.Click += ToggleButtonOnClick;
            }

            UpdateShowWatermark();
            UpdateCommonVisualState(false);
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is AutoCompleteBoxItem;

        protected override DependencyObject GetContainerForItemOverride() => new AutoCompleteBoxItem();

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            // Gives each generated AutoCompleteBoxItem this control as its _parent while it shows
            // an item.
            if (element is AutoCompleteBoxItem boxItem)
            {
                boxItem._parent = this;
            }
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);

            // Clears the reference when the container is released, so a reused container never
            // points at a previous owner.
            if (element is AutoCompleteBoxItem boxItem)
            {
                boxItem._parent = null;
            }
        }

        /// <summary>
        /// Removes the filter and handlers from the old source's view before the base class
        /// switches sources. The new source's view is set up only on the next open.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            ClearFilter();

            base.OnItemsSourceChanged(oldValue, newValue);
        }

        #endregion

        /// <summary>
        /// Handlers are detached before the original filter is restored, so the refresh caused by
        /// setting Filter doesn't trigger highlight updates on a view the control is leaving.
        /// </summary>
        protected void ClearFilter()
        {
            if (_view is not null)
            {
                _view.CurrentChanging -= ViewOnCurrentChanging;
                _view.CurrentChanged -= ViewOnCurrentChanged;
                _view.Filter = _viewFilter;
                _view = null;
                _viewFilter = null;
            }
        }

        /// <summary>
        /// Does nothing if a view is already set up, so repeated opens never wrap the filter twice.
        /// An existing filter is combined with Filter by AND, so an item must pass both. For
        /// example, if the original filter hides archived items and Text is "ab", only non-archived
        /// items containing "ab" remain. A null ItemsSource gives no default view and leaves _view
        /// null.
        /// </summary>
        protected void SetUpFilter()
        {
            if (_view is null)
            {
                _view = CollectionViewSource.GetDefaultView(ItemsSource);

                if (_view is not null)
                {
                    _viewFilter = _view.Filter;

                    if (_viewFilter is not null)
                    {
                        _view.Filter = o => _viewFilter(o) && Filter(o);
                    }
                    else
                    {
                        _view.Filter = Filter;
                    }

                    _view.CurrentChanging += ViewOnCurrentChanging;
                    _view.CurrentChanged += ViewOnCurrentChanged;

                    // Starts with the first item current, so a highlight exists right after
                    // opening.
                    _view.MoveCurrentToFirst();
                }
            }
        }

        /// <summary>
        /// The old current item loses its highlight synchronously, before the move happens.
        /// </summary>
        private void ViewOnCurrentChanging(object sender, CurrentChangingEventArgs e)
        {
            UpdateItemHighlight(false);
        }

        private void ViewOnCurrentChanged(object sender, EventArgs e)
        {
            // The new current item is highlighted later, at Background priority after pending
            // layout, so BringIndexIntoViewPublic has scrolled it in and its container can exist.
            Dispatcher.BeginInvoke(() => UpdateItemHighlight(true), DispatcherPriority.Background);
        }

        /// <summary>
        /// Ignores positions before the first or after the last item. It scrolls the panel to the
        /// index first because a virtualizing panel only creates containers for items in view, and
        /// ContainerFromIndex returns null for the rest.
        /// </summary>
        private void UpdateItemHighlight(bool highlight)
        {
            if (_view is not null && !_view.IsCurrentBeforeFirst && !_view.IsCurrentAfterLast)
            {
                int currentIndex = _view.CurrentPosition;

                if (currentIndex >= 0)
                {
                    ItemsPanelHost?.BringIndexIntoViewPublic(currentIndex);

                    if (ItemContainerGenerator.ContainerFromIndex(currentIndex) is AutoCompleteBoxItem boxItem)
                    {
                        boxItem.IsHighlighted = highlight;
                    }
                }
            }
        }

        /// <summary>
        /// Re-runs Filter over all items. With the dropdown open, filtering on and AutoSelectEnabled,
        /// the first remaining item becomes current, so Enter picks it without any arrow key.
        /// </summary>
        protected virtual void RefreshFilter()
        {
            if (_view is not null)
            {
                _view.Refresh();

                if (IsDropDownOpen && AutoSelectEnabled && _isFilteringEnabled)
                {
                    _view.MoveCurrentToFirst();
                }
            }
        }

        /// <summary>
        /// Returning false here makes Filter keep the item. That happens for null items, and for
        /// plain items while filtering is off or Text is empty. IFilterable items always go through
        /// their own ContainsText.
        /// </summary>
        protected virtual bool CanFilter(object obj) => obj is not null && (obj is IFilterable || _isFilteringEnabled && !string.IsNullOrEmpty(Text));

        /// <summary>
        /// Checks run in order and the first that applies decides: IFilterable, then the string at
        /// FilterMemberPath, then the item itself if it is a string; any other item is kept.
        /// Matching is a case-insensitive substring test in the current culture: Text "ab" keeps
        /// "Cabin" and drops "Door". An item whose member value is null is kept.
        /// </summary>
        protected virtual bool Filter(object obj)
        {
            if (!CanFilter(obj))
            {
                return true;
            }

            if (obj is IFilterable filterable)
            {
                // With filtering off, the IFilterable item gets null instead of the typed text.
                string text = _isFilteringEnabled ? Text : null;
                return filterable.ContainsText(text);
            }

            if (!string.IsNullOrEmpty(FilterMemberPath))
            {
                return obj.GetPropertyValue<string>(FilterMemberPath)?.Contains(Text!, StringComparison.CurrentCultureIgnoreCase) ?? true;
            }

            if (obj is string value)
            {
                return value.Contains(Text!, StringComparison.CurrentCultureIgnoreCase);
            }

            return true;
        }

        #region Mouse Pre-Event Handling Methods

        /// <summary>
        /// While the dropdown holds subtree capture, clicks anywhere arrive here. A click that is
        /// neither over the popup nor on the control's own surface closes the dropdown and is
        /// marked handled, so this control's other mouse handlers don't act on it.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (IsDropDownOpen)
            {
                Popup popup = _popup;

                if (popup is not null && !popup.IsMouseOver && !DoesPointIntersect(e.GetPosition(this)))
                {
                    CloseDropDown();
                    e.Handled = true;
                }
            }

            base.OnPreviewMouseDown(e);
        }

        #endregion

        #region Mouse Event Handling Methods

        /// <summary>
        /// Any click that reaches the control, including on its padding, moves focus to the text
        /// entry.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            FocusText();
        }

        #endregion

        #region Keyboard Pre-Event Handling Methods

        /// <summary>
        /// Keys are skipped when already handled elsewhere or when the box is read-only. Up always
        /// opens the filtered list before moving back. On a closed box with AutoSelectEnabled, the
        /// first item becomes current on opening and then wraps to the last, for example the third
        /// of three items.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (!e.Handled && !IsReadOnly)
            {
                switch (e.Key)
                {
                    case Key.Escape when IsDropDownOpen:
                        CloseDropDown();
                        e.Handled = true;
                        break;
                    case Key.Down when IsDropDownOpen:
                        HighlightNextItem();
                        e.Handled = true;
                        break;
                    // On a closed list, Down only opens it and leaves the current item where
                    // opening put it.
                    case Key.Down:
                        OpenDropDownFiltered();
                        e.Handled = true;
                        break;
                    case Key.Up:
                        OpenDropDownFiltered();
                        HighlightPreviousItem();
                        e.Handled = true;
                        break;
                    case Key.Enter when IsDropDownOpen:
                        // With open selection and nothing current, the typed text becomes a new
                        // item. Otherwise the current item is chosen; if nothing is current, Enter
                        // just closes the list.
                        if (IsOpenSelection && _view?.CurrentItem is null)
                        {
                            ConvertText();
                        }
                        else
                        {
                            AutoSelectSelected();
                        }

                        CloseDropDown();
                        e.Handled = true;
                        break;
                    // Tab picks the current item and closes without selecting text. The key stays
                    // unhandled so normal focus navigation still moves on.
                    case Key.Tab when IsDropDownOpen:
                        {
                            if (IsDropDownOpen)
                            {
                                AutoSelectSelected();
                                CloseDropDown(false);
                                e.Handled = false;
                            }

                            break;
                        }
                }
            }

            base.OnPreviewKeyDown(e);
        }

        #endregion

        /// <summary>
        /// Wraps around: with three items, moving next from index 2 returns to 0.
        /// HighlightPreviousItem wraps the other way, from 0 to the last item.
        /// </summary>
        protected void HighlightNextItem()
        {
            if (_view is not null)
            {
                _view.MoveCurrentToNext();

                if (_view.IsCurrentAfterLast)
                {
                    _view.MoveCurrentToFirst();
                }
            }
        }

        protected void HighlightPreviousItem()
        {
            if (_view is not null)
            {
                _view.MoveCurrentToPrevious();

                if (_view.IsCurrentBeforeFirst)
                {
                    _view.MoveCurrentToLast();
                }
            }
        }

        /// <summary>
        /// The converter receives Text with target type object, no parameter and the invariant
        /// culture. Without a converter the raw string is passed on, so a null Text reaches
        /// AddItemToSelected as null.
        /// </summary>
        private void ConvertText()
        {
            object item;

            if (StringToValueConverter is not null)
            {
                item = StringToValueConverter.Convert(Text, typeof(object), null, CultureInfo.InvariantCulture);
            }
            else
            {
                item = Text;
            }

            AddItemToSelected(item);
        }

        /// <summary>
        /// Nothing happens when no item is current, for example when the filter left the list
        /// empty.
        /// </summary>
        protected void AutoSelectSelected()
        {
            if (_view?.CurrentItem is not null)
            {
                AddItemToSelected(_view.CurrentItem);
            }
        }

        /// <summary>
        /// Uses the container's DataContext as the chosen item, then closes the dropdown, which
        /// selects the whole text.
        /// </summary>
        internal void OnItemSelected(AutoCompleteBoxItem item)
        {
            AddItemToSelected(item.DataContext);

            CloseDropDown();
        }

        #region Drop-Down Methods

        /// <summary>
        /// Used by the toggle button: the full list shows, since CanFilter lets every plain item
        /// through.
        /// </summary>
        protected void OpenDropDownUnfiltered()
        {
            _isFilteringEnabled = false;
            IsDropDownOpen = true;
        }

        /// <summary>
        /// Used by typing and arrow keys: the list is narrowed by Text. If the list is already
        /// open, setting IsDropDownOpen again raises no change callback, so callers refresh the
        /// filter themselves.
        /// </summary>
        protected void OpenDropDownFiltered()
        {
            _isFilteringEnabled = true;
            IsDropDownOpen = true;
        }

        /// <summary>
        /// Does nothing when already closed. By default it schedules a focus and select-all of the
        /// text. Callers pass false when focus is leaving, because that scheduled FocusText would
        /// pull focus back into the entry.
        /// </summary>
        protected virtual void CloseDropDown(bool shouldSelectText = true)
        {
            if (IsDropDownOpen)
            {
                IsDropDownOpen = false;

                if (shouldSelectText)
                {
                    BackgroundSelectAllText();
                }
            }
        }

        #endregion

        /// <summary>
        /// Receives the chosen item or the converted text; the base version ignores it.
        /// </summary>
        protected virtual void AddItemToSelected(object item)
        {
            // NO-OP
        }

        #region Event Invoking Methods

        private static void IsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BaseAutoCompleteBox boxControl)
            {
                boxControl.IsDropDownOpenChanged();
            }
        }

        /// <summary>
        /// On open, it sets up the view and clears the current position when auto-select is off or
        /// the list is unfiltered, so nothing starts highlighted. It then focuses the entry,
        /// refilters, and captures the mouse for the subtree if a popup part exists. On close,
        /// filtering turns off, the original filter returns, the watermark updates and capture is
        /// released.
        /// </summary>
        protected virtual void IsDropDownOpenChanged()
        {
            if (IsDropDownOpen)
            {
                SetUpFilter();

                if (!AutoSelectEnabled || !_isFilteringEnabled)
                {
                    _view?.MoveCurrentToPosition(-1);
                }

                FocusText();
                RefreshFilter();

                if (_popup is not null)
                {
                    Mouse.Capture(this, CaptureMode.SubTree);
                }
            }
            else
            {
                _isFilteringEnabled = false;
                ClearFilter();
                UpdateShowWatermark();
                Mouse.Capture(null);
            }
        }

        /// <summary>
        /// Only opens the list; this handler never closes it.
        /// </summary>
        private void ToggleButtonOnClick(object sender, EventArgs e)
        {
            if (!IsDropDownOpen)
            {
                OpenDropDownUnfiltered();
            }
        }

        #endregion

        /// <summary>
        /// True only when the topmost visual hit at the point is this control object itself, not
        /// one of its template children.
        /// </summary>
        private bool DoesPointIntersect(Point point) => Equals(VisualTreeHelper.HitTest(this, point)?.VisualHit, this);

        #region Lost Mouse Capture Event Handling Methods

        /// <summary>
        /// A scroll viewer part, such as a dragged scroll bar, can take capture while the list is
        /// open. That element is watched so capture returns here when it lets go. Capture moving
        /// anywhere else, including to nothing, closes the dropdown.
        /// </summary>
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);

            IInputElement captured = Mouse.Captured;

            if (captured is FrameworkElement frameworkElement && IsDescendantOfScrollViewer(frameworkElement))
            {
                captured.LostMouseCapture += CapturedOnLostMouseCapture;
            }
            else if (!Equals(captured, this))
            {
                CloseDropDown();
            }
        }

        private bool IsDescendantOfScrollViewer(DependencyObject element) => _scrollViewer is not null && Equals(UIHelper.FindVisualParent<ScrollViewer>(element, this), _scrollViewer);

        /// <summary>
        /// Unsubscribes first so each temporary capture is handled once. It retakes subtree capture
        /// only if the list is still open.
        /// </summary>
        private void CapturedOnLostMouseCapture(object sender, MouseEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                element.LostMouseCapture -= CapturedOnLostMouseCapture;

                if (IsDropDownOpen)
                {
                    Mouse.Capture(this, CaptureMode.SubTree);
                }
            }
        }

        #endregion

        #region Text Entry Event Handling Methods

        /// <summary>
        /// Closes the list when focus leaves the entry, without selecting text.
        /// </summary>
        private void TextEntryOnLostFocus(object? sender, RoutedEventArgs e)
        {
            IsTextFocused = false;
            CloseDropDown(false);
        }

        /// <summary>
        /// BringIntoView asks any surrounding scroll container to show the control when its entry
        /// gains focus.
        /// </summary>
        private void TextEntryOnGotFocus(object sender, RoutedEventArgs e)
        {
            IsTextFocused = true;
            BringIntoView();
        }

        #endregion

        #region Text Property Event Handling Methods

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BaseAutoCompleteBox boxControl)
            {
                boxControl.OnTextChanged((string) e.OldValue, (string) e.NewValue);
            }
        }

        /// <summary>
        /// Every Text change, whether from typing or from code, is reported to UI Automation
        /// listeners.
        /// </summary>
        protected virtual void OnTextChanged(string oldValue, string? newValue) => RaiseValueChanged(oldValue, newValue);

        /// <summary>
        /// Ignored before the control is loaded, so initial Text from bindings doesn't open the
        /// list. Non-empty text opens the filtered list and empty text closes it. The filter is
        /// refreshed afterwards because opening an already open list doesn't refilter.
        /// </summary>
        protected virtual void TextEntryOnTextChanged(object? sender, TextChangedEventArgs e)
        {
            if (IsLoaded)
            {
                if (!string.IsNullOrEmpty(Text))
                {
                    OpenDropDownFiltered();
                }
                else
                {
                    CloseDropDown();
                }

                RefreshFilter();
                UpdateShowWatermark();
            }
        }

        #endregion

        /// <summary>
        /// The watermark shows only for null or empty Text.
        /// </summary>
        protected virtual void UpdateShowWatermark() => ShowWatermark = string.IsNullOrEmpty(Text);

        #region Mouse Event Handling Methods

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            UpdateCommonVisualState();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            UpdateCommonVisualState();
        }

        /// <summary>
        /// Wheel turns outside the popup close an open list.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            if (IsDropDownOpen)
            {
                Popup popup = _popup;

                if (popup is not null && !popup.IsMouseOver)
                {
                    CloseDropDown();
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs at Background priority, so focus and selection happen after the current input and
        /// close processing finish.
        /// </summary>
        protected void BackgroundSelectAllText()
        {
            Dispatcher.BeginInvoke(() =>
            {
                FocusText();
                SelectAllText();
            }, DispatcherPriority.Background);
        }

        protected void SelectAllText()
        {
            if (TextEntry is not null)
            {
                TextEntry.DisplayTextStart();
                TextEntry.SelectAll();
            }
        }

        /// <summary>
        /// Also called on mouse down and when the list opens, so the entry keeps focus while the
        /// list is used.
        /// </summary>
        protected void FocusText() => TextEntry?.Focus();

        /// <summary>
        /// Setting Text reaches the entry through the two-way binding. Once the control is loaded,
        /// this fires TextEntryOnTextChanged, which opens or closes the list depending on whether
        /// the text is empty.
        /// </summary>
        protected void SetText(string text, bool focus = true)
        {
            Text = text;

            if (focus)
            {
                FocusText();
            }
        }

        /// <summary>
        /// Empty text closes the list through TextEntryOnTextChanged and brings back the watermark.
        /// </summary>
        protected void ResetText() => SetText(string.Empty);

        /// <summary>
        /// A read-only box never shows the MouseOver state.
        /// </summary>
        private void UpdateCommonVisualState(bool useTransitions = true)
        {
            if (IsMouseOver && !IsReadOnly)
            {
                VisualStateManager.GoToState(this, "MouseOver", useTransitions);
            }
            else
            {
                VisualStateManager.GoToState(this, "Normal", useTransitions);
            }
        }

        /// <summary>
        /// Uses this control as the source and binds one way, so the entry follows IsReadOnly and
        /// CharacterCasing but never writes them back.
        /// </summary>
        protected Binding CreateReadOnlyBinding() => new(nameof(IsReadOnly)) {Source = this, Mode = BindingMode.OneWay};

        protected Binding CreateCharacterCasingBinding() => new(nameof(CharacterCasing)) {Source = this, Mode = BindingMode.OneWay};

        /// <summary>
        /// Binds two way with PropertyChanged, so Text is written on every keystroke rather than on
        /// focus loss.
        /// </summary>
        protected Binding CreateTextBinding() => new(nameof(Text)) {Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged};

        /// <summary>
        /// Guards against re-entry: a call made while an action is running is dropped, not queued.
        /// </summary>
        protected void RunIfNotUpdating(Action action)
        {
            if (!_isUpdating)
            {
                _isUpdating = true;
                action.Invoke();
                _isUpdating = false;
            }
        }

        /// <summary>
        /// Raises the event only when a UI Automation client listens for property changes and this
        /// control's peer derives from BaseAutoCompleteBoxAutomationPeer; otherwise nothing
        /// happens.
        /// </summary>
        private void RaiseValueChanged(string oldValue, string newValue)
        {
            if (AutomationPeer.ListenerExists(AutomationEvents.PropertyChanged))
            {
                if (UIElementAutomationPeer.FromElement(this) is BaseAutoCompleteBoxAutomationPeer peer)
                {
                    peer.RaisePropertyChangedEvent(ValuePatternIdentifiers.ValueProperty, oldValue, newValue);
                }
            }
        }
    }
}
