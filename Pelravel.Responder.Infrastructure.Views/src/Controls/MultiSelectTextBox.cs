/*
 * Presents a list of entered values as removable chips followed by a free-text entry, and keeps
 * the two in step. The inner AutoCompleteTextEntry is created in the constructor and bound two-way
 * to Text. On apply-template it is placed as the last item of the PART_SelectedItemsContainer
 * ItemsControl, after one MultiSelectBoxSelectedItem per entry in SelectedItems. Enter or leaving
 * the entry appends the typed text to SelectedItems, and the collection's change notifications
 * then add or remove the matching chips. Backspace on empty text removes the last entry through
 * MultiSelectItemSelector. Every change to Text is reported to UI Automation as a Value change.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Application = System.Windows.Application;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using TextChangedEventArgs = System.Windows.Controls.TextChangedEventArgs;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class MultiSelectTextBox : Control, IMultiSelectBoxParent
{
    /// <summary>
    /// Owned by this control from construction, so Text, IsReadOnly and CharacterCasing bindings
    /// work before any template exists.
    /// </summary>
    private readonly AutoCompleteTextEntry _textEntry;
    /// <summary>
    /// Holds one chip per SelectedItems entry at the same index, then the text entry as the last
    /// item. That index match is what chip removal and insertion rely on. It is null until a
    /// template with PART_SelectedItemsContainer is applied.
    /// </summary>
    private ItemsControl _selectedItemsContainer;
    private MultiSelectItemSelector _itemSelector;

    /// <summary>
    /// The callback fires for every keystroke, because the entry's binding updates on
    /// PropertyChanged, and raises the automation Value change.
    /// </summary>
    public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
        "Text", typeof(string), typeof(MultiSelectTextBox), new PropertyMetadata(string.Empty, OnTextChanged));

    /// <summary>
    /// Any IList can be supplied. Chips follow later additions and removals only when the list also
    /// implements INotifyCollectionChanged.
    /// </summary>
    public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
        "SelectedItems", typeof(IList), typeof(MultiSelectTextBox), new PropertyMetadata(null, OnSelectedItemsChanged));

    public static readonly DependencyProperty SelectedItemContainerStyleProperty = DependencyProperty.Register(
        "SelectedItemContainerStyle", typeof(Style), typeof(MultiSelectTextBox), new PropertyMetadata(null));

    public static readonly DependencyProperty ShowWatermarkProperty = DependencyProperty.Register(
        "ShowWatermark", typeof(bool), typeof(MultiSelectTextBox), new PropertyMetadata(false));

    public static readonly DependencyProperty IsTextFocusedProperty = DependencyProperty.Register(
        "IsTextFocused", typeof(bool), typeof(MultiSelectTextBox), new PropertyMetadata(false ));

    public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register(
        "ItemTemplate", typeof(DataTemplate), typeof(MultiSelectTextBox), new PropertyMetadata(null));

    public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
        "IsReadOnly", typeof(bool), typeof(MultiSelectTextBox), new PropertyMetadata(false));

    public static readonly DependencyProperty CharacterCasingProperty = DependencyProperty.Register(
        "CharacterCasing", typeof(CharacterCasing), typeof(MultiSelectTextBox), new PropertyMetadata(CharacterCasing.Normal));

    public string Text
    {
        get => (string) GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public IList SelectedItems
    {
        get => (IList) GetValue(SelectedItemsProperty);
        set => SetValue(SelectedItemsProperty, value);
    }

    public Style SelectedItemContainerStyle
    {
        get => (Style) GetValue(SelectedItemContainerStyleProperty);
        set => SetValue(SelectedItemContainerStyleProperty, value);
    }

    public bool ShowWatermark
    {
        get => (bool)GetValue(ShowWatermarkProperty);
        set => SetValue(ShowWatermarkProperty, value);
    }

    public bool IsTextFocused
    {
        get => (bool)GetValue(IsTextFocusedProperty);
        set => SetValue(IsTextFocusedProperty, value);
    }

    public DataTemplate ItemTemplate
    {
        get => (DataTemplate)GetValue(ItemTemplateProperty);
        set => SetValue(ItemTemplateProperty, value);
    }

    public bool IsReadOnly
    {
        get => (bool)GetValue(IsReadOnlyProperty);
        set => SetValue(IsReadOnlyProperty, value);
    }

    public CharacterCasing CharacterCasing
    {
        get => (CharacterCasing)GetValue(CharacterCasingProperty);
        set => SetValue(CharacterCasingProperty, value);
    }

    public AutoCompleteTextEntry TextEntry => _textEntry;
    /// <summary>
    /// Reports keyboard focus while the inner entry holds it, since the entry, not this control,
    /// receives the keys.
    /// </summary>
    protected override bool HasEffectiveKeyboardFocus => _textEntry is {HasFocus: true};

    static MultiSelectTextBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiSelectTextBox), 
            new FrameworkPropertyMetadata(typeof(MultiSelectTextBox)));
    }

    public MultiSelectTextBox()
    {
        _textEntry = new AutoCompleteTextEntry();
        _textEntry.SetBinding(TextBoxBase.IsReadOnlyProperty, CreateReadOnlyBinding());
        _textEntry.SetBinding(TextBox.TextProperty, new Binding("Text")
        {
            Source = this, 
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        _textEntry.SetBinding(TextBox.CharacterCasingProperty, CreateCharacterCasingBinding());

        _textEntry.GotFocus += TextEntryOnGotFocus;
        _textEntry.LostFocus += TextEntryOnLostFocus;
        _textEntry.TextChanged += TextEntryOnTextChanged;
        SetCurrentValue(SelectedItemsProperty, new ObservableCollection<string>());
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        _selectedItemsContainer = Template.FindName("PART_SelectedItemsContainer", this) as ItemsControl;
        _itemSelector = new MultiSelectItemSelector(_selectedItemsContainer, _textEntry);
        // Passing the same collection as old and new detaches and reattaches the handler, so it is
        // never attached twice. It also rebuilds the chips now that the container part exists.
        OnSelectedItemsChanged(SelectedItems as INotifyCollectionChanged, SelectedItems as INotifyCollectionChanged);
        UpdateShowWatermark();
        // No transitions, so the initial visual state appears without animating.
        UpdateCommonVisualState(false);
    }

    private void FocusText() => _textEntry?.Focus();

    private void ResetText()
    {
        if (_textEntry != null)
        {
            _textEntry.Text = string.Empty;
            if (_textEntry.IsKeyboardFocusWithin)
            {
                FocusText();
            }
        }
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
        base.OnMouseDown(e);
        FocusText();
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        if (!e.Handled && !IsReadOnly)
        {
            switch (e.Key)
            {
                case Key.Back:
                    // Handled only when a chip was actually removed; otherwise Backspace goes on
                    // to edit the text.
                    e.Handled = RemoveLastFromSelected();
                    break;
                case Key.Enter:
                    // Marks Enter as handled only when there was text to commit.
                    e.Handled = AddTextToSelected();
                    break;
            }
        }

        base.OnPreviewKeyDown(e);
        // The item selector sees every key, including ones handled above, and gets the read-only
        // flag to decide for itself.
        _itemSelector.KeyPressed(e, SelectedItems, IsReadOnly);
    }

    private void TextEntryOnLostFocus(object sender, RoutedEventArgs e)
    {
        IsTextFocused = false;
        // Committing on focus loss means typed text is never left in the entry as an uncommitted
        // fragment.
        AddTextToSelected();
    }

    private void TextEntryOnGotFocus(object sender, RoutedEventArgs e)
    {
        IsTextFocused = true;
        BringIntoView();
    }

    private void TextEntryOnTextChanged(object sender, TextChangedEventArgs e)
    {
        UpdateShowWatermark();
    }
        
    private void UpdateShowWatermark()
    {
        // Example: empty text with two chips gives false, and empty text with no chips or a null
        // list gives true.
        ShowWatermark = string.IsNullOrEmpty(_textEntry?.Text) && (SelectedItems == null || SelectedItems.Count == 0);
    }

    void IMultiSelectBoxParent.OnSelectedItemRemoved(MultiSelectBoxSelectedItem item)
    {
        // Container index equals SelectedItems index because the chips are kept in list order
        // ahead of the text entry. Removing from the list then raises the Remove notification that
        // deletes the chip.
        var index = _selectedItemsContainer?.Items.IndexOf(item) ?? -1;
        if (index >= 0)
        {
            SelectedItems?.RemoveAt(index);
        }
    }

    private bool AddTextToSelected()
    {
        if (!string.IsNullOrEmpty(_textEntry?.Text) && SelectedItems != null)
        {
            // For an observable list, this raises Add. With two chips already present, the new
            // item lands at index 2, just before the text entry.
            SelectedItems.Add(_textEntry.Text);
            ResetText();
            return true;
        }

        return false;
    }

    private bool RemoveLastFromSelected()
    {
        if (string.IsNullOrEmpty(_textEntry?.Text) && SelectedItems != null && SelectedItems.Count > 0)
        {
            // Removal is left to the selector; a false result leaves the text and list untouched.
            if (_itemSelector.RemoveItemAtIndex(SelectedItems, SelectedItems.Count - 1))
            {
                ResetText();
                return true;
            }
        }
        return false;
    }

    private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is MultiSelectTextBox multiSelect)
        {
            multiSelect.OnSelectedItemsChanged(e.OldValue as INotifyCollectionChanged, e.NewValue as INotifyCollectionChanged);
        }
    }

    private void OnSelectedItemsChanged(INotifyCollectionChanged oldValue, INotifyCollectionChanged newValue)
    {
        if (oldValue != null)
        {
            // Detaching from the old list stops a replaced collection from still editing this
            // control's chips.
            oldValue.CollectionChanged -= OnSelectedCollectionChanged;
        }

        if (newValue != null)
        {
            newValue.CollectionChanged += OnSelectedCollectionChanged;
        }
 
        InitialiseSelectedItemsContainer();
    }

    private void OnSelectedCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        var hadFocus = IsKeyboardFocusWithin;
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            // The item is read from the list at the notified index, and its chip is inserted at
            // that same index, keeping the container in list order.
            var dataContext = SelectedItems[e.NewStartingIndex];
            _selectedItemsContainer?.Items.Insert(e.NewStartingIndex, CreateSelectedItem(dataContext));
            ResetText();
        }
        else if (e.Action == NotifyCollectionChangedAction.Remove)
        {
            _selectedItemsContainer?.Items.RemoveAt(e.OldStartingIndex);
        }
        else if (e.Action == NotifyCollectionChangedAction.Reset
                 || e.Action == NotifyCollectionChangedAction.Replace
                 || e.Action == NotifyCollectionChangedAction.Move)
        {
            // A Reset carries no indices, so the whole container is rebuilt from the list.
            InitialiseSelectedItemsContainer();
        }

        UpdateShowWatermark();
        if (hadFocus)
        {
            FocusText();
        }
    }

    private void InitialiseSelectedItemsContainer()
    {
        if (_selectedItemsContainer != null)
        {
            // Rebuilds from scratch: one chip per list entry in order, then the text entry
            // re-added last.
            _selectedItemsContainer.Items.Clear();
            if (SelectedItems != null)
            {
                foreach (var selected in SelectedItems)
                {
                    _selectedItemsContainer.Items.Add(CreateSelectedItem(selected));
                }
            }

            _selectedItemsContainer.Items.Add(_textEntry);
            UpdateShowWatermark();
        }
    }

    private MultiSelectBoxSelectedItem CreateSelectedItem(object dataContext)
    {
        var selectedItem = new MultiSelectBoxSelectedItem(this)
        {
            DataContext = dataContext,
            Content = dataContext,
            ContentTemplate = ItemTemplate
        };

        // Left unset when null so the chip keeps its default style.
        if (SelectedItemContainerStyle != null)
        {
            selectedItem.Style = SelectedItemContainerStyle;
        }
        // Chips follow the control's IsReadOnly through a one-way binding.
        selectedItem.SetBinding(MultiSelectBoxSelectedItem.IsReadOnlyProperty, CreateReadOnlyBinding());
        return selectedItem;
    }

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

    private void UpdateCommonVisualState(bool useTransitions = true)
    {
        // Read-only controls stay in Normal even under the mouse.
        if (IsMouseOver && !IsReadOnly)
        {
            VisualStateManager.GoToState(this, "MouseOver", useTransitions);
        }
        else
        {
            VisualStateManager.GoToState(this, "Normal", useTransitions);
        }
    }

    private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is MultiSelectTextBox textBox)
        {
            textBox.OnTextChanged((string)e.OldValue, (string)e.NewValue);
        }
    }

    private void OnTextChanged(string oldValue, string newValue)
    {
        RaiseValueChanged(oldValue, newValue);
    }

    private Binding CreateReadOnlyBinding()
    {
        return new Binding("IsReadOnly")
        {
            Source = this,
            Mode = BindingMode.OneWay
        };
    }

    private Binding CreateCharacterCasingBinding()
    {
        return new Binding("CharacterCasing")
        {
            Source = this,
            Mode = BindingMode.OneWay
        };
    }

    private void RaiseValueChanged(string oldValue, string newValue)
    {
        // The peer lookup and event are skipped when no automation client listens for property
        // changes.
        if (AutomationPeer.ListenerExists(AutomationEvents.PropertyChanged))
        {
            // FromElement returns only an already-created peer, so nothing is raised before
            // automation has asked for one.
            if (UIElementAutomationPeer.FromElement(this) is MultiSelectTextBoxAutomationPeer textBoxPeer)
            {
                textBoxPeer.RaisePropertyChangedEvent(ValuePatternIdentifiers.ValueProperty, oldValue, newValue);
            }
        }
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new MultiSelectTextBoxAutomationPeer(this);
    }
}
