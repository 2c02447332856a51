using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <inheritdoc />
public class MultiSelectAutoCompleteBox : BaseAutoCompleteBox, IMultiSelectBoxParent
{
    private MultiSelectItemSelector _itemSelector;
    private ItemsControl _selectedItemsContainer;

    /// <summary>
    /// Identifies the SelectedItems dependency property.
    /// </summary>
    public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
        "SelectedItems", typeof(IList), typeof(MultiSelectAutoCompleteBox),
        new PropertyMetadata(new ObservableCollection<object>(), OnSelectedItemsChanged));

    /// <summary>
    /// Gets or sets the SelectedItems property.
    /// </summary>
    /// <remarks>
    /// Represents a collection of items that have been selected in a multi-select AutoComplete box.
    /// </remarks>
    public IList SelectedItems
    {
        get => (IList)GetValue(SelectedItemsProperty);
        set => SetValue(SelectedItemsProperty, value);
    }

    /// <summary>
    /// Identifies the <see cref="SelectedItemTemplate"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SelectedItemTemplateProperty = DependencyProperty.Register(
        "SelectedItemTemplate", typeof(DataTemplate), typeof(MultiSelectAutoCompleteBox));

    /// <summary>
    /// Gets or sets the SelectedItemTemplate property.
    /// </summary>
    /// <remarks>
    /// Represents the data template used to display each item in the SelectedItems collection.
    /// </remarks>
    public DataTemplate SelectedItemTemplate
    {
        get => (DataTemplate)GetValue(SelectedItemTemplateProperty);
        set => SetValue(SelectedItemTemplateProperty, value);
    }

    /// <summary>
    /// Identifies the <see cref="SelectedItemContainerStyle"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SelectedItemContainerStyleProperty =
        DependencyProperty.Register(
            "SelectedItemContainerStyle",
            typeof(Style),
            typeof(MultiSelectAutoCompleteBox));

    /// <summary>
    /// Gets or sets the SelectedItemContainerStyle property.
    /// </summary>
    /// <remarks>
    /// Represents the style of the containers (MultiSelectBoxSelectedItem) that wrap each selected item.
    /// </remarks>
    public Style SelectedItemContainerStyle
    {
        get => (Style)GetValue(SelectedItemContainerStyleProperty);
        set => SetValue(SelectedItemContainerStyleProperty, value);
    }

    static MultiSelectAutoCompleteBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(MultiSelectAutoCompleteBox),
            new FrameworkPropertyMetadata(typeof(MultiSelectAutoCompleteBox)));
    }

    /// <summary>
    /// Initializes a new instance of the MultiSelectAutoCompleteBox with its own SelectedItems collection.
    /// </summary>
    public MultiSelectAutoCompleteBox()
    {
        SetCurrentValue(SelectedItemsProperty, new ObservableCollection<object>());
    }

    /// <inheritdoc />
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        _selectedItemsContainer =
            Template.FindName("PART_SelectedItemsContainer", this) as ItemsControl;
        _itemSelector = new MultiSelectItemSelector(_selectedItemsContainer, TextEntry);

        InitialiseSelectedItemsContainer();
    }

    /// <inheritdoc />
    protected override bool CanFilter(object obj)
    {
        return obj != null && (obj is IFilterable || !string.IsNullOrEmpty(Text));
    }

    /// <inheritdoc />
    protected override bool Filter(object obj)
    {
        if ((SelectedItems != null) && SelectedItems.Contains(obj)) { return false; }
        if (!CanFilter(obj)) return true;
        return base.Filter(obj);
    }

    /// <inheritdoc />
    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        base.OnPreviewKeyDown(e);
        _itemSelector.KeyPressed(e, SelectedItems, IsReadOnly);
    }

    /// <inheritdoc />
    protected override void AddItemToSelected(object item)
    {
        if ((item != null) && (SelectedItems != null) && !SelectedItems.Contains(item))
        {
            SelectedItems.Add(item);
        }
    }

    void IMultiSelectBoxParent.OnSelectedItemRemoved(MultiSelectBoxSelectedItem item)
    {
        if (item.CanDelete)
        {
            SelectedItems?.Remove(item.DataContext);
        }
    }

    private static void OnSelectedItemsChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        if (d is MultiSelectAutoCompleteBox multiSelectAutoCompleteBox)
        {
            multiSelectAutoCompleteBox.OnSelectedItemsChanged(
                e.OldValue as System.Collections.Specialized.INotifyCollectionChanged,
                e.NewValue as System.Collections.Specialized.INotifyCollectionChanged
            );
        }
    }

    /// <summary>
    /// This virtual function is called when the property changes that are linked to the
    /// SelectedItems property.
    /// </summary>
    /// <param name="oldValue">The <see cref="System.Collections.Specialized.INotifyCollectionChanged"/>
    /// interface representation of the old collection
    /// reference.</param>
    /// <param name="newValue">The <see cref="System.Collections.Specialized.INotifyCollectionChanged"/>
    /// interface representation of the new collection
    /// reference.</param>
    protected virtual void OnSelectedItemsChanged(
        System.Collections.Specialized.INotifyCollectionChanged oldValue,
        System.Collections.Specialized.INotifyCollectionChanged newValue)
    {
        if (oldValue != null) { oldValue.CollectionChanged -= OnSelectedCollectionChanged; }
        if (newValue != null) { newValue.CollectionChanged += OnSelectedCollectionChanged; }
        InitialiseSelectedItemsContainer();
    }

    /// <summary>
    /// Event raised when the SelectedItems collection has changed.
    /// </summary>
    protected virtual void OnSelectedCollectionChanged(object sender,
        System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
        {
            var item = SelectedItems[e.NewStartingIndex];
            _selectedItemsContainer?.Items.Insert(e.NewStartingIndex, CreateSelectedItem(item));
            ResetText();
        }
        else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
        {
            _selectedItemsContainer?.Items.RemoveAt(e.OldStartingIndex);
        }
        else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset
                 || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace
                 || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Move)
        {
            InitialiseSelectedItemsContainer();
        }

        UpdateShowWatermark();

        IsDropDownOpen = false;
    }

    private void InitialiseSelectedItemsContainer()
    {
        if (_selectedItemsContainer != null)
        {
            _selectedItemsContainer.Items.Clear();
            if (SelectedItems != null)
            {
                foreach (var item in SelectedItems)
                {
                    _selectedItemsContainer.Items.Add(CreateSelectedItem(item));
                }
            }

            _selectedItemsContainer.Items.Add(TextEntry);
            UpdateShowWatermark();
        }
    }

    private MultiSelectBoxSelectedItem CreateSelectedItem(object dataContext) {
        var selectedItem = new MultiSelectBoxSelectedItem(this) {DataContext = dataContext};
        selectedItem.SetBinding(MultiSelectBoxSelectedItem.IsReadOnlyProperty, CreateReadOnlyBinding());
        if (SelectedItemContainerStyle != null)
        {
            selectedItem.Style = SelectedItemContainerStyle;
        }
        if (!string.IsNullOrWhiteSpace(DisplayMemberPath))
        {
            selectedItem.Content = dataContext.GetPropertyValue<string>(DisplayMemberPath);
        }
        else
        {
            selectedItem.Content = dataContext;
            selectedItem.ContentTemplate = SelectedItemTemplate ?? ItemTemplate;
        }
        return selectedItem;
    }

    /// <inheritdoc />
    protected override void UpdateShowWatermark()
    {
        ShowWatermark = string.IsNullOrEmpty(Text) && ((SelectedItems == null) || (SelectedItems.Count == 0));
    }
    
    /// <inheritdoc />
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new MultiSelectAutoCompleteBoxAutomationPeer(this);
    }
}

/// <inheritdoc />
public class MultiSelectAutoCompleteBoxAutomationPeer : BaseAutoCompleteBoxAutomationPeer
{
    /// <summary>
    /// Initializes a new instance of the MultiSelectAutoCompleteBoxAutomationPeer.
    /// </summary>
    /// <param name="multiSelectAutoCompleteBox">The MultiSelectAutoCompleteBox instance.</param>
    public MultiSelectAutoCompleteBoxAutomationPeer(MultiSelectAutoCompleteBox multiSelectAutoCompleteBox) : base(multiSelectAutoCompleteBox)
    {
    }

    /// <inheritdoc />
    protected override string GetClassNameCore()
    {
        return nameof(MultiSelectAutoCompleteBox);
    }
}
