using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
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

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// Base AutoComplete class on which to build a control, such as AutoCompleteTextBox or AutoCompleteComboBox
/// </summary>
public abstract class BaseAutoCompleteBox : ItemsControl
{
    #region Fields & Properties

    #region IsDropDownOpen

    /// <summary>
    /// IsDropDownOpen DependencyProperty
    /// </summary>
    public static readonly DependencyProperty IsDropDownOpenProperty =
        DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(BaseAutoCompleteBox),
            new PropertyMetadata(false, IsDropDownOpenChanged));

    /// <summary>
    /// Gets or sets a value indicating whether the drop-down list is open
    /// </summary>
    public bool IsDropDownOpen
    {
        get => (bool)GetValue(IsDropDownOpenProperty);
        set => SetValue(IsDropDownOpenProperty, value);
    }

    #endregion

    #region MaxDropDownHeight

    /// <summary>
    /// MaxDropDownHeight DependencyProperty
    /// </summary>
    public static readonly DependencyProperty MaxDropDownHeightProperty =
        DependencyProperty.Register("MaxDropDownHeight", typeof(double), typeof(BaseAutoCompleteBox),
            new PropertyMetadata(300.0));

    /// <summary>
    /// Gets or sets a value specifying the maximum drop-down height
    /// </summary>
    /// <returns>The maximum drop-down container height.</returns>
    public double MaxDropDownHeight
    {
        get => (double)GetValue(MaxDropDownHeightProperty);
        set => SetValue(MaxDropDownHeightProperty, value);
    }

    #endregion

    #region ShowWatermark

    /// <summary>
    /// ShowWatermark DependencyProperty
    /// </summary>
    public static readonly DependencyProperty ShowWatermarkProperty =
        DependencyProperty.Register("ShowWatermark", typeof(bool), typeof(BaseAutoCompleteBox), new PropertyMetadata(false));

    /// <summary>
    /// Gets whether or not to show watermark
    /// </summary>
    public bool ShowWatermark
    {
        get => (bool)GetValue(ShowWatermarkProperty);
        set => SetValue(ShowWatermarkProperty, value);
    }

    #endregion

    #region IsTextFocused

    /// <summary>
    /// IsTextFocused DependencyProperty
    /// </summary>
    public static readonly DependencyProperty IsTextFocusedProperty =
        DependencyProperty.Register("IsTextFocused", typeof(bool), typeof(BaseAutoCompleteBox), new PropertyMetadata(false));

    /// <summary>
    /// Gets whether or not the text box has keyboard focus
    /// </summary>
    public bool IsTextFocused
    {
        get => (bool)GetValue(IsTextFocusedProperty);
        set => SetValue(IsTextFocusedProperty, value);
    }

    #endregion

    #region FilterMemberPath

    /// <summary>
    /// FilterMemberPath DependencyProperty
    /// </summary>
    public static readonly DependencyProperty FilterMemberPathProperty =
        DependencyProperty.Register("FilterMemberPath", typeof(string), typeof(BaseAutoCompleteBox), new PropertyMetadata(null));

    /// <summary>
    /// Gets or sets the path of the item member used for filtering
    /// </summary>
    public string FilterMemberPath
    {
        get => (string)GetValue(FilterMemberPathProperty);
        set => SetValue(FilterMemberPathProperty, value);
    }

    #endregion

    #region IsReadOnly

    /// <summary>
    /// IsReadOnly DependencyProperty
    /// </summary>
    public static readonly DependencyProperty IsReadOnlyProperty =
        DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(BaseAutoCompleteBox), new PropertyMetadata(false));

    /// <summary>
    /// Gets whether or not text entry and dropdown invocation are enabled
    /// </summary>
    public bool IsReadOnly
    {
        get => (bool)GetValue(IsReadOnlyProperty);
        set => SetValue(IsReadOnlyProperty, value);
    }

    #endregion

    #region Text

    /// <summary>
    /// Text DependencyProperty
    /// </summary>
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(nameof(Text), typeof(string), typeof(BaseAutoCompleteBox),
            new PropertyMetadata(null, OnTextChanged));

    /// <summary>
    /// Gets or sets the text within the text box portion of the AutoCompleteComboBox
    /// </summary>
    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    #endregion

    #region AutoSelectEnabled

    /// <summary>
    /// AutoSelectEnabled DependencyProperty
    /// </summary>
    /// <returns>The AutoSelectEnabled dependency property</returns>
    public static readonly DependencyProperty AutoSelectEnabledProperty =
        DependencyProperty.Register("AutoSelectEnabled", typeof(bool), typeof(BaseAutoCompleteBox), new PropertyMetadata(true));

    /// <summary>
    /// Gets or sets whether to automatically select items based on TextEntry input on typing or open
    /// </summary>
    public bool AutoSelectEnabled
    {
        get => (bool)GetValue(AutoSelectEnabledProperty);
        set => SetValue(AutoSelectEnabledProperty, value);
    }

    #endregion

    #region StringToValueConverter

    /// <summary>
    /// StringToValueConverter DependencyProperty
    /// </summary>
    public static readonly DependencyProperty StringToValueConverterProperty =
        DependencyProperty.Register("StringToValueConverter", typeof(IValueConverter), typeof(BaseAutoCompleteBox), new PropertyMetadata(null));

    /// <summary>
    /// Gets or sets the converter to apply to the string before create an item from it - i.e. if you have a list of objects and want to filter by a field, such as Name
    /// </summary>
    public IValueConverter StringToValueConverter
    {
        get => (IValueConverter)GetValue(StringToValueConverterProperty);
        set => SetValue(StringToValueConverterProperty, value);
    }

    #endregion

    #region IsOpenSelection

    /// <summary>
    /// IsOpenSelection DependencyProperty
    /// </summary>
    public static readonly DependencyProperty IsOpenSelectionProperty =
        DependencyProperty.Register("IsOpenSelection", typeof(bool), typeof(BaseAutoCompleteBox), new PropertyMetadata(false));

    /// <summary>
    /// Gets or sets whether to accept the entered text when pressing the Enter key if no item is highlighted
    /// </summary>
    public bool IsOpenSelection
    {
        get => (bool)GetValue(IsOpenSelectionProperty);
        set => SetValue(IsOpenSelectionProperty, value);
    }

    #endregion

    #region CharacterCasing

    /// <summary>
    /// CharacterCasing DependencyProperty
    /// </summary>
    public static readonly DependencyProperty CharacterCasingProperty = DependencyProperty.Register("CharacterCasing", typeof(CharacterCasing), typeof(BaseAutoCompleteBox), new PropertyMetadata(CharacterCasing.Normal));

    /// <summary>
    /// Gets or sets the CharacterCasing
    /// </summary>
    public CharacterCasing CharacterCasing
    {
        get => (CharacterCasing)GetValue(CharacterCasingProperty);
        set => SetValue(CharacterCasingProperty, value);
    }

    #endregion

    /// <summary>
    /// Reference to the AutoCompleteTextEntry template part
    /// </summary>
    internal readonly AutoCompleteTextEntry TextEntry;

    /// <summary>
    /// The supplied view and a filtered view wrapping it.  View may be null
    /// </summary>
    protected ICollectionView _view;

    /// <summary>
    /// Filter set on the view prior to assigning to the AutoCompleteBox
    /// we need to wrap this filter with our own predicate
    /// </summary>
    private Predicate<object> _viewFilter;

    /// <summary>
    /// This flag when true stops the text changed event from processing.
    /// </summary>
    private bool _isUpdating;

    /// <summary>
    /// Class level variable to track if filtering should be enabled/disabled
    /// </summary>
    private bool _isFilteringEnabled;

    private Popup _popup;
    private ScrollViewer _scrollViewer;
    private VirtualizingStackPanel _itemsPanelHost;
    private AutoCompleteButton _toggleButton;

    protected VirtualizingStackPanel ItemsPanelHost
    {
        get
        {
            if (_itemsPanelHost == null)
            {
                // Internal property on ItemsControl to get the ItemsHost element
                PropertyInfo itemsHostProperty = typeof(ItemsControl).GetProperty(
                    "ItemsHost", BindingFlags.NonPublic | BindingFlags.Instance);

                _itemsPanelHost = itemsHostProperty?.GetValue(this) as VirtualizingStackPanel;
            }
            return _itemsPanelHost;
        }
    }

    /// <summary>
    /// Gets a value indicating whether a control in the application has focus
    /// </summary>
    protected override bool HasEffectiveKeyboardFocus => TextEntry is { HasFocus: true };

    #endregion

    /// <summary>
    /// Initializes a new instance of the BaseAutoCompleteBox
    /// </summary>
    protected BaseAutoCompleteBox()
    {
        _isFilteringEnabled = true;
        TextEntry = new AutoCompleteTextEntry();
        TextEntry.SetBinding(TextBox.IsReadOnlyProperty, CreateReadOnlyBinding());
        TextEntry.SetBinding(TextBox.TextProperty, CreateTextBinding());
        TextEntry.SetBinding(TextBox.CharacterCasingProperty, CreateCharacterCasingBinding());
        TextEntry.GotFocus += TextEntryOnGotFocus;
        TextEntry.LostFocus += TextEntryOnLostFocus;
        TextEntry.TextChanged += TextEntryOnTextChanged;
    }

    /// <summary>
    /// Called when the template's tree is completely built
    /// </summary>
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        TextEntry.ApplyTemplate();
        _itemsPanelHost = null;

        _popup = Template.FindName("PART_Popup", this) as Popup;
        _scrollViewer = Template.FindName("PART_ScrollViewer", this) as ScrollViewer;
        _toggleButton = Template.FindName("PART_ToggleButton", this) as AutoCompleteButton;

        if (_toggleButton != null)
        {
            _toggleButton.Click += ToggleButtonOnClick;
        }

        UpdateCommonVisualState(false);
    }

    /// <summary>
    /// Determines whether the specified item is its own container.
    /// </summary>
    /// <returns>
    /// True or false, depending on whether the specified item is the item's container.
    /// </returns>
    /// <param name="item">The item to test.</param>
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is AutoCompleteBoxItem;
    }

    /// <summary>
    /// Create or identify the element used to display the given item.
    /// </summary>
    /// <returns>
    /// The element that is used to display the given item.
    /// </returns>
    protected override DependencyObject GetContainerForItemOverride()
    {
        return new AutoCompleteBoxItem();
    }

    /// <summary>
    /// Prepares the specified element to display the specified item.
    /// </summary>
    /// <param name="element">Element used to display the specified item.</param>
    /// <param name="item">Specified item.</param>
    protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
    {
        base.PrepareContainerForItemOverride(element, item);

        if (element is AutoCompleteBoxItem boxItem)
        {
            boxItem._parent = this;
        }
    }

    /// <summary>
    /// Undoes the effects of the PrepareContainerForItemOverride method.
    /// </summary>
    /// <param name="element">The container element.</param>
    /// <param name="item">The item.</param>
    protected override void ClearContainerForItemOverride(DependencyObject element, object item)
    {
        base.ClearContainerForItemOverride(element, item);
            
        if (element is AutoCompleteBoxItem boxItem)
        {
            boxItem._parent = null;
        }
    }

       
    #region Misc

    /// <summary>
    /// Called when the ItemsSource changes
    /// </summary>
    /// <param name="oldValue">old IEnumerable</param>
    /// <param name="newValue">new IEnumerable</param>
    protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
    {
        ClearFilter();
        base.OnItemsSourceChanged(oldValue, newValue);
    }

    /// <summary>
    /// Clears the CollectionFilter
    /// </summary>
    protected void ClearFilter()
    {
        if (_view != null)
        {
            _view.CurrentChanging -= ViewOnCurrentChanging;
            _view.CurrentChanged -= ViewOnCurrentChanged;
            _view.Filter = _viewFilter;
            _view = null;
            _viewFilter = null;
        }
    }

    /// <summary>
    /// Creates and applies the CollectionFilter
    /// </summary>
    protected void SetUpFilter()
    {
        if (_view == null)
        {
            _view = CollectionViewSource.GetDefaultView(ItemsSource);

            if (_view != null)
            {
                _viewFilter = _view.Filter;

                if (_viewFilter != null)
                {
                    _view.Filter = (o => _viewFilter(o) && Filter(o));
                }
                else
                {
                    _view.Filter = Filter;
                }

                _view.CurrentChanging += ViewOnCurrentChanging;
                _view.CurrentChanged += ViewOnCurrentChanged;
                _view.MoveCurrentToFirst();
            }
        }
    }

    private void ViewOnCurrentChanging(object sender, CurrentChangingEventArgs e)
    {
        UpdateItemHighlight(false);
    }

    private void ViewOnCurrentChanged(object sender, EventArgs e)
    {
        //resolves sync issue, where items control highlights the wrong item
        Dispatcher.BeginInvoke(() =>
        {
            UpdateItemHighlight(true);
        }, DispatcherPriority.Background);
    }

    private void UpdateItemHighlight(bool highlight)
    {
        if (_view != null && !_view.IsCurrentBeforeFirst && !_view.IsCurrentAfterLast)
        {
            int index = _view.CurrentPosition;
            if (index >= 0)
            {
                ItemsPanelHost?.BringIndexIntoViewPublic(index); //scroll so that it is visible
                if (ItemContainerGenerator.ContainerFromIndex(index) is AutoCompleteBoxItem container)
                {
                    container.IsHighlighted = highlight;
                }
            }
        }
    }

    /// <summary>
    /// Refresh the filter for the AutoCompleteBox
    /// </summary>
    protected virtual void RefreshFilter()
    {
        if (_view != null)
        {
            _view.Refresh();

            if (IsDropDownOpen && AutoSelectEnabled && _isFilteringEnabled)
            {
                _view.MoveCurrentToFirst();
            }
        }
    }

    ///<summary>
    ///Determines if filtering can be applied to the object parameter
    ///</summary>
    ///<returns>Bool indicating if performing filtering on the output item is needed
    ///</returns>
    ///<param name="obj">Object to being filtered</param>
    protected virtual bool CanFilter(object obj)
    {
        return obj != null && (obj is IFilterable || _isFilteringEnabled && !string.IsNullOrEmpty(Text));
    }

    ///<summary>
    ///Called when the CollectionFilter is applied to the ItemsSource
    ///</summary>
    ///<returns>Bool indicating if item should remain in the result set
    ///</returns>
    ///<param name="obj">Object to being filtered</param>
    protected virtual bool Filter(object obj)
    {
        if (!CanFilter(obj))
        {
            return true;
        }

        if (obj is IFilterable filterable)
        {
            string filterText = _isFilteringEnabled ? Text : null;
            return filterable.ContainsText(filterText);
        }

        if (!string.IsNullOrEmpty(FilterMemberPath))
        {
            string filterValue = obj.GetPropertyValue<string>(FilterMemberPath);
            return filterValue == null || filterValue.Contains(Text, StringComparison.CurrentCultureIgnoreCase);
        }

        if (obj is string value)
        {
            return value.Contains(Text, StringComparison.CurrentCultureIgnoreCase);
        }
            
        return true;
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Called before the PreviewMouseDown event occurs.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
    {
        if (IsDropDownOpen)
        {
            var popup = _popup;

            if (popup is { IsMouseOver: false } && !DoesPointIntersect(e.GetPosition(this)))
            {
                CloseDropDown();
                e.Handled = true;
            }
        }

        base.OnPreviewMouseDown(e);
    }

    /// <summary>
    /// Called before the MouseDown event occurs.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
        base.OnMouseDown(e);

        FocusText();
    }

    /// <summary>
    /// Called before the KeyDown event occurs.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        if (e.Handled || IsReadOnly)
        {
            base.OnPreviewKeyDown(e);
            return;
        }

        switch (e.Key)
        {
            case Key.Escape when IsDropDownOpen:
                CloseDropDown(true);
                e.Handled = true;
                break;
            case Key.Down:
                if (IsDropDownOpen)
                {
                    HighlightNextItem();
                }
                else
                {
                    OpenDropDownFiltered();
                }
                e.Handled = true;
                break;
            case Key.Up:
                OpenDropDownFiltered();
                HighlightPreviousItem();
                e.Handled = true;
                break;
            case Key.Enter:
                if (IsDropDownOpen)
                {
                    if (IsOpenSelection && _view?.CurrentItem is null)
                    {
                        ConvertText();
                    }
                    else
                    {
                        AutoSelectSelected();
                    }
                    CloseDropDown(true);
                    e.Handled = true;
                }
                break;
            case Key.Tab when IsDropDownOpen:
                AutoSelectSelected();
                CloseDropDown(false);
                e.Handled = false;
                break;
        }

        base.OnPreviewKeyDown(e);
    }
    #endregion

    #region TextEntry and DropDown handling

    /// <summary>
    /// Highlight the next item in the View
    /// </summary>
    protected void HighlightNextItem()
    {
        if (_view != null)
        {
            _view.MoveCurrentToNext();
            if (_view.IsCurrentAfterLast)
            {
                _view.MoveCurrentToFirst();
            }
        }
    }

    /// <summary>
    /// Highlight the previous item in the View
    /// </summary>
    protected void HighlightPreviousItem()
    {
        if (_view != null)
        {
            _view.MoveCurrentToPrevious();
            if (_view.IsCurrentBeforeFirst)
            {
                _view.MoveCurrentToLast();
            }
        }
    }

    private void ConvertText()
    {
        object item = StringToValueConverter != null ? StringToValueConverter.Convert(Text, typeof(object), null, CultureInfo.InvariantCulture) : Text;
        AddItemToSelected(item);
    }

    /// <summary>
    /// Auto-selects the selected item in the AutoCompleteComboBox
    /// </summary>
    protected void AutoSelectSelected()
    {
        if (_view?.CurrentItem != null)
        {
            AddItemToSelected(_view.CurrentItem);
        }
    }

    /// <summary>
    /// Called when an item is clicked in the drop-down list
    /// </summary>
    /// <param name="item"></param>
    internal void OnItemSelected(AutoCompleteBoxItem item)
    {
        AddItemToSelected(item.DataContext);
        CloseDropDown();
    }

    /// <summary>
    /// Opening the dropdown with a non-filtered view
    /// </summary>
    protected void OpenDropDownUnfiltered()
    {
        _isFilteringEnabled = false;
        IsDropDownOpen = true;
    }
    /// <summary>
    /// Opening the dropdown with a filtered view
    /// </summary>
    protected void OpenDropDownFiltered()
    {
        _isFilteringEnabled = true;
        IsDropDownOpen = true;
    }

    /// <summary>
    /// Closes the dropdown
    /// </summary>
    /// <param name="shouldSelectText">Whether or not the text should be selected after closing</param>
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

    /// <summary>
    /// Occurs when an item is selected on an ItemsControl
    /// </summary>
    /// <param name="item">The item to be added</param>
    protected virtual void AddItemToSelected(object item)
    {
        // override in derived control.
    }

    /// <summary>
    /// Called when the IsDropdownOpenProperty is changed on the AutoCompleteBox
    /// </summary>
    private static void IsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is BaseAutoCompleteBox source)
        {
            source.IsDropDownOpenChanged();
        }
    }

    /// <summary>
    /// Called when the IsDropDownOpen property is changed on the AutoCompleteBox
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

            Mouse.Capture(this, CaptureMode.SubTree);
        }
        else
        {
            _isFilteringEnabled = false;
            ClearFilter();
            UpdateShowWatermark();
            Mouse.Capture(null);
        }
    }

    private void ToggleButtonOnClick(object sender, EventArgs e)
    {
        if (IsDropDownOpen == false)
        {
            OpenDropDownUnfiltered();
        }
    }

    #endregion

    #region Popup and CaptureMouse Handling

    private bool DoesPointIntersect(Point point)
    {
        HitTestResult result = VisualTreeHelper.HitTest(this, point);
        return Equals(result?.VisualHit, this);
    }

    protected override void OnLostMouseCapture(MouseEventArgs e)
    {
        base.OnLostMouseCapture(e);
        var captured = Mouse.Captured;
        if (captured is FrameworkElement element && IsDescendantOfScrollViewer(element))
        {
            captured.LostMouseCapture += CapturedOnLostMouseCapture;
        }
        else if (!Equals(captured, this))
        {
            CloseDropDown();
        }
    }

    private bool IsDescendantOfScrollViewer(DependencyObject element)
    {
        var child = UIHelper.FindVisualParent<ScrollViewer>(element, this);
        return _scrollViewer != null && Equals(child, _scrollViewer);
    }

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

    #region Text 

    /// <summary>
    /// Handles the LostFocus event
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <param name="e">The event arguments</param>
    private void TextEntryOnLostFocus(object sender, RoutedEventArgs e)
    {
        IsTextFocused = false;
        CloseDropDown(false);
    }

    /// <summary>
    /// Handles the GotFocus event
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <param name="e">The event arguments</param>
    private void TextEntryOnGotFocus(object sender, RoutedEventArgs e)
    {
        IsTextFocused = true;
        BringIntoView();
    }

    /// <summary>
    /// Handles TextProperty changes
    /// </summary>
    /// <param name="d">The sender</param>
    /// <param name="e">The event arguments</param>
    private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is BaseAutoCompleteBox control)
        {
            control.OnTextChanged();
        }
    }

    /// <summary>
    /// Called when the Text property changes
    /// </summary>
    protected virtual void OnTextChanged()
    {
        // no implementation - for derived classes
    }

    /// <summary>
    /// Text changed handler for the AutoCompleteComboBox
    /// This is where the drop down should opened/closed and the filtering applied
    /// </summary>
    /// <param name="sender">The object sending the event</param>
    /// <param name="e">The TextChange event args />instances containing the event data</param>
    protected virtual void TextEntryOnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (IsLoaded == false)
        {
            return;
        }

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
    
    protected virtual void UpdateShowWatermark()
    {
        ShowWatermark = string.IsNullOrEmpty(Text);
    }

    /// <summary>
    /// Called before the MouseEnter event occurs.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected override void OnMouseEnter(MouseEventArgs e)
    {
        base.OnMouseEnter(e);
        UpdateCommonVisualState(true);
    }

    /// <summary>
    /// Called before the OnMouseLeave event occurs.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected override void OnMouseLeave(MouseEventArgs e)
    {
        base.OnMouseLeave(e);
        UpdateCommonVisualState(true);
    }

    /// <summary>
    /// Called before the MouseWheel event occurs.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected override void OnMouseWheel(MouseWheelEventArgs e)
    {
            base.OnMouseWheel(e);
            
        if (IsDropDownOpen)
        {
            var popup = _popup;

            if (popup is { IsMouseOver: false })
            {
                CloseDropDown();
            }
        }
    }
    #endregion

    #region Utility Methods

    protected void BackgroundSelectAllText()
    {
        Dispatcher.BeginInvoke(() =>
        {
            FocusText();
            SelectAllText();
        }, DispatcherPriority.Background);
    }

    /// <summary>
    /// Selects all of the text in the TextBox
    /// </summary>
    protected void SelectAllText()
    {
        if (TextEntry != null)
        {
            TextEntry.DisplayTextStart();
            TextEntry.SelectAll();
        }
    }

    /// <summary>
    /// Focus the Text Entry box
    /// </summary>
    protected void FocusText()
    {
        TextEntry?.Focus();
    }

    /// <summary>
    /// Sets the text and then focuses the tect entry
    /// </summary>
    /// <param name="text"></param>
    /// <param name="focus"></param>
    protected void SetText(string text, bool focus = true)
    {
        Text = text;
        if (focus)
        {
            FocusText();
        }
    }

    /// <summary>
    /// Resets the text to string.Empty
    /// </summary>
    protected void ResetText()
    {
        SetText(string.Empty);
    }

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

    #region Bindings

    protected Binding CreateReadOnlyBinding()
    {
        return new Binding("IsReadOnly")
        {
            Source = this,
            Mode = BindingMode.OneWay
        };
    }

    protected Binding CreateCharacterCasingBinding()
    {
        return new Binding("CharacterCasing")
        {
            Source = this,
            Mode = BindingMode.OneWay
        };
    }

    protected Binding CreateTextBinding()
    {
        return new Binding("Text")
        {
            Source = this,
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        };
    }
    #endregion

    protected void RunIfNotUpdating(Action action)
    {
        if (_isUpdating == false)
        {
            _isUpdating = true;
                
            action();

            _isUpdating = false;
        }
    }
    #endregion
}
