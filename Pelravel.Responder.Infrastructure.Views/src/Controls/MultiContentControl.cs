using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// Represents a content control that contains a collection of multiple contents,
/// allowing switching between them based on the current item.
/// </summary>
public class MultiContentControl : ItemsControl
{
    /// <summary>
    /// Identifies the CurrentItem dependency property.
    /// </summary>
    public static readonly DependencyProperty CurrentItemProperty =
        DependencyProperty.Register("CurrentItem", typeof(object), typeof(MultiContentControl),
            new PropertyMetadata(null, OnCurrentItemChanged));

    /// <summary>
    /// Gets or sets the current item of the control. This is a dependency property.
    /// </summary>
    /// <value>The current item.</value>
    public object CurrentItem
    {
        get => GetValue(CurrentItemProperty);
        set => SetValue(CurrentItemProperty, value);
    }

    /// <summary>
    /// Dependency property for the ShowCurrentOnly property.
    /// When set to true, only the current item of a MultiContentControl is shown, and all others are hidden.
    /// When set to false, all items of a MultiContentControl are shown.
    /// </summary>
    public static readonly DependencyProperty ShowCurrentOnlyProperty =
        DependencyProperty.Register("ShowCurrentOnly", typeof(bool),
            typeof(MultiContentControl), new PropertyMetadata(false));

    /// <summary>
    /// Gets or sets a value indicating whether to visually show only the current item of the multi-content control.
    /// </summary>
    /// <value>
    /// <c>true</c> if the current item is visible and all others are hidden; otherwise, <c>false</c>.
    /// </value>
    public bool ShowCurrentOnly
    {
        get => (bool)GetValue(ShowCurrentOnlyProperty);
        set => SetValue(ShowCurrentOnlyProperty, value);
    }

    /// <summary>
    /// Identifies the <see cref="EnableCurrentOnly"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty EnableCurrentOnlyProperty =
        DependencyProperty.Register("EnableCurrentOnly", typeof(bool),
            typeof(MultiContentControl), new PropertyMetadata(false));

    /// <summary>
    /// Gets or sets a value indicating whether to enable only the current item of the multi-content control.
    /// </summary>
    /// <value>
    /// <c>true</c> if only the current item is enabled and all others are disabled; otherwise, <c>false</c>.
    /// </value>
    public bool EnableCurrentOnly
    {
        get => (bool)GetValue(EnableCurrentOnlyProperty);
        set => SetValue(EnableCurrentOnlyProperty, value);
    }

    /// <summary>
    /// Initializes static members of the <see cref="MultiContentControl"/> class.
    /// </summary>
    static MultiContentControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(MultiContentControl),
            new FrameworkPropertyMetadata(typeof(MultiContentControl)));
    }

    /// <summary>
    /// Gets or sets the current item for the MultiContentControl. Raises the CurrentItemChanged event when the current item changes.
    /// </summary>
    public event EventHandler CurrentItemChanged;

    /// <inheritdoc />
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        UpdateItemIsCurrent(CurrentItem, true);
    }

    /// <inheritdoc />
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is MultiContentItem;
    }

    /// <inheritdoc />
    protected override DependencyObject GetContainerForItemOverride()
    {
        return new MultiContentItem();
    }

    /// <inheritdoc />
    protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
    {
        base.PrepareContainerForItemOverride(element, item);
        if (element is MultiContentItem multiContentItem)
        {
            multiContentItem.IsCurrentItem = Equals(CurrentItem, item);
        }
    }

    /// <inheritdoc />
    protected override void ClearContainerForItemOverride(DependencyObject element, object item)
    {
        base.ClearContainerForItemOverride(element, item);
        if (element is MultiContentItem multiContentItem)
        {
            multiContentItem.IsCurrentItem = false;
        }
    }

    private static void OnCurrentItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is MultiContentControl multiContentControl)
        {
            multiContentControl.OnCurrentChanged(e.OldValue, e.NewValue);
        }
    }

    private void OnCurrentChanged(object oldValue, object newValue)
    {
        UpdateItemIsCurrent(oldValue, false);
        UpdateItemIsCurrent(newValue, true);
        CurrentItemChanged?.Invoke(this, EventArgs.Empty);
    }

    private void UpdateItemIsCurrent(object item, bool isCurrent)
    {
        if (item == null)
        {
            return;
        }

        if (ItemContainerGenerator.ContainerFromItem(item) is MultiContentItem multiContentItem)
        {
            multiContentItem.IsCurrentItem = isCurrent;
        }
    }

    /// <inheritdoc />
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new MultiContentControlAutomationPeer(this);
    }
}

/// <inheritdoc />
public class MultiContentControlAutomationPeer : FrameworkElementAutomationPeer, System.Windows.Automation.Provider.IValueProvider
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MultiContentControlAutomationPeer"/> class.
    /// </summary>
    /// <param name="multiContentControl">The owner <see cref="MultiContentControl"/>.</param>
    public MultiContentControlAutomationPeer(MultiContentControl multiContentControl)
        : base(multiContentControl)
    {
    }

    /// <inheritdoc />
    protected override string GetClassNameCore()
    {
        return nameof(MultiContentControl);
    }

    /// <inheritdoc />
    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.Group;
    }

    /// <inheritdoc />
    public override object GetPattern(PatternInterface patternInterface)
    {
        return patternInterface == PatternInterface.Value ? this : base.GetPattern(patternInterface);
    }

    /// <inheritdoc />
    public void SetValue(string value)
    {
        // MultiContentControl does not support setting the value.
    }

    /// <inheritdoc />
    public bool IsReadOnly => true;

    /// <inheritdoc />
    public string Value => Owner is MultiContentControl multiContentControl
        ? multiContentControl.CurrentItem?.GetType().ToString()
        : string.Empty;
}
