/*
 * Decides from the control's width whether the list pane (Master), the detail pane (Detail) or
 * both are shown, and exposes that choice as the Display property. Layout is recalculated on first
 * load, on template application and on width changes. Every pass except the first is ignored until
 * the first load has finished, and every pass is guarded against re-entry. ForcedDisplayType
 * overrides the computed choice by coercing Display. Each change to Display refreshes the two
 * commands' can-execute state and raises the bubbling DisplayChanged event. Details can be shown
 * through ShowDetailCommand or through the routed command binding added in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using Pelravel.Responder.Infrastructure.Views.Commands;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// Represents a container that has a <see cref="Master"/> part and a <see cref="Detail"/> part.
/// Provides responsive functionality that shows only one of both depending on available
/// width.
/// </summary>
public class ResponsiveMasterDetails : Control
{
    /// <summary>
    /// The layout pass subtracts MasterWidth.Value without looking at its unit, so this 340-pixel
    /// default reserves 340 pixels.
    /// </summary>
    public static readonly GridLength DefaultMasterWidth = new GridLength(340);
    public static readonly GridLength FullWidth = new GridLength(1, GridUnitType.Star);

    /// <summary>
    /// Identifies the <see cref="DisplayChanged"/> routed event.
    /// </summary>
    public static readonly RoutedEvent DisplayChangedEvent;

    /// <summary>
    /// Identifies the <see cref="MinContentSize"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty MinContentSizeProperty;

    /// <summary>
    /// Identifies the <see cref="ForcedDisplayType"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ForcedDisplayTypeProperty;

    /// <summary>
    /// Identifies the <see cref="Display"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty DisplayProperty;

    /// <summary>
    /// Identifies the <see cref="MasterWidth"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty MasterWidthProperty;

    /// <summary>
    /// Identifies the <see cref="Detail"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty DetailProperty;

    /// <summary>
    /// Identifies the <see cref="DetailTemplate"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty DetailTemplateProperty;

    /// <summary>
    /// Identifies the <see cref="DetailTemplateSelector"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty DetailTemplateSelectorProperty;

    /// <summary>
    /// Identifies the <see cref="Master"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty MasterProperty;

    /// <summary>
    /// Identifies the <see cref="MasterTemplate"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty MasterTemplateProperty;

    /// <summary>
    /// Identifies the <see cref="MasterTemplateSelector"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty MasterTemplateSelectorProperty;

    /// <summary>
    /// Identifies the <see cref="UseParentWidth"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty UseParentWidthProperty;

    /// <summary>
    /// Set only after the first layout pass on Loaded. Until then RecalculateLayout does nothing,
    /// and ShowMinimized picks Master even when Detail is set.
    /// </summary>
    bool _isInitialized;
    /// <summary>
    /// Re-entry guard used by RunUpdateDisplayAction. A nested layout request made while Display is
    /// being updated is dropped, not queued.
    /// </summary>
    bool _isUpdatingDisplay;

    /// <summary>
    /// Both commands are created lazily on first read of their properties, so they may still be
    /// null when UpdateCommands runs.
    /// </summary>
    ActionCommand _showMasterCommand;
    ActionCommand<object> _showDetailCommand;

    /// <summary>
    /// Occurs when <see cref="Display"/> has changed between <see cref="DisplayType.Master"/>,
    /// <see cref="DisplayType.Detail"/> or <see cref="DisplayType.Both"/>.
    /// </summary>
    public event RoutedEventHandler DisplayChanged
    {
        add => AddHandler(DisplayChangedEvent, value);
        remove => RemoveHandler(DisplayChangedEvent, value);
    }

    /// <summary>
    /// Gets or sets the minimum width that must remain for the <see cref="Detail"/> component
    /// beside the <see cref="Master"/> component for both to be shown.
    /// </summary>
    public double MinContentSize
    {
        get => (double)GetValue(MinContentSizeProperty);
        set => SetValue(MinContentSizeProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="DisplayType"/> for this <see cref="ResponsiveMasterDetails"/>.
    /// Defines if the <see cref="Master"/> component, the <see cref="Detail"/> component or both
    /// should be visible. Null displays automatically.
    /// </summary>
    public DisplayType? ForcedDisplayType
    {
        get => (DisplayType?)GetValue(ForcedDisplayTypeProperty);
        set => SetValue(ForcedDisplayTypeProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="DisplayType"/> for this <see cref="ResponsiveMasterDetails"/>.
    /// Defines if the <see cref="Master"/> component, the <see cref="Detail"/> component or both
    /// should be visible.
    /// </summary>
    public DisplayType Display
    {
        get => (DisplayType)GetValue(DisplayProperty);
        set => SetValue(DisplayProperty, value);
    }

    /// <summary>
    /// Gets or sets the width of the <see cref="Master"/> component.
    /// </summary>
    public GridLength MasterWidth
    {
        get => (GridLength)GetValue(MasterWidthProperty);
        set => SetValue(MasterWidthProperty, value);
    }

    /// <summary>
    /// Gets or sets the detail component which will be visible once the user has decided to see
    /// such a component. It can be set by <see cref="ShowDetailCommand"/>.
    /// </summary>
    public object Detail
    {
        get => GetValue(DetailProperty);
        set => SetValue(DetailProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="DataTemplate"/> for the <see cref="Detail"/> component.
    /// </summary>
    public DataTemplate DetailTemplate
    {
        get => (DataTemplate)GetValue(DetailTemplateProperty);
        set => SetValue(DetailTemplateProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="DataTemplateSelector"/> for the <see cref="Detail"/> component.
    /// </summary>
    public DataTemplateSelector DetailTemplateSelector
    {
        get => (DataTemplateSelector)GetValue(DetailTemplateSelectorProperty);
        set => SetValue(DetailTemplateSelectorProperty, value);
    }

    /// <summary>
    /// Gets or sets the master component which display when the user has decided at runtime
    /// to see it. <seealso cref="ShowMasterCommand"/>.
    /// </summary>
    public object Master
    {
        get => GetValue(MasterProperty);
        set => SetValue(MasterProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="DataTemplate"/> for the <see cref="Master"/> component.
    /// </summary>
    public DataTemplate MasterTemplate
    {
        get => (DataTemplate)GetValue(MasterTemplateProperty);
        set => SetValue(MasterTemplateProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="DataTemplateSelector"/> for the <see cref="Master"/> component.
    /// </summary>
    public DataTemplateSelector MasterTemplateSelector
    {
        get => (DataTemplateSelector)GetValue(MasterTemplateSelectorProperty);
        set => SetValue(MasterTemplateSelectorProperty, value);
    }

    /// <summary>
    /// Gets or sets if the width of the parent should be used instead.
    /// </summary>
    public bool UseParentWidth
    {
        get => (bool)GetValue(UseParentWidthProperty);
        set => SetValue(UseParentWidthProperty, value);
    }

    /// <summary>
    /// Gets a command which sets <see cref="Display"/> to <see cref="DisplayType.Master"/>
    /// when only the <see cref="Detail"/> component is shown and <see cref="ForcedDisplayType"/> is null.
    /// </summary>
    public ICommand ShowMasterCommand => _showMasterCommand ??= new ActionCommand(ShowMaster, CanShowMaster);

    /// <summary>
    /// Gets a command which sets <see cref="Detail"/> to its parameter and switches
    /// <see cref="Display"/> from <see cref="DisplayType.Master"/> to <see cref="DisplayType.Detail"/>
    /// when <see cref="ForcedDisplayType"/> is null.
    /// </summary>
    public ICommand ShowDetailCommand => _showDetailCommand ??= new ActionCommand<object>(ShowDetails, CanShowDetails);

    /// <summary>
    /// Initializes the static members on a <see cref="ResponsiveMasterDetails"/>.
    /// </summary>
    static ResponsiveMasterDetails() {
        // Bubbling lets ancestors of this control handle DisplayChanged without a direct reference
        // to it.
        DisplayChangedEvent = EventManager.RegisterRoutedEvent("DisplayChanged", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(ResponsiveMasterDetails));

        // Default 400: with the 340-pixel master default, both panes appear only when the width is
        // more than 740.
        MinContentSizeProperty = DependencyProperty.Register("MinContentSize", typeof(double),
            typeof(ResponsiveMasterDetails), new PropertyMetadata(400d));

        ForcedDisplayTypeProperty = DependencyProperty.Register("ForcedDisplayType", typeof(DisplayType?),
            typeof(ResponsiveMasterDetails), new PropertyMetadata(null, ForcedDisplayTypeChanged));

        // The coerce callback makes ForcedDisplayType win over any value written to Display,
        // including the one the layout pass computes.
        DisplayProperty = DependencyProperty.Register("Display", typeof(DisplayType),
            typeof(ResponsiveMasterDetails), new PropertyMetadata(DisplayType.Both, DisplayTypeChanged, CoerceDisplayType));

        MasterWidthProperty = DependencyProperty.Register("MasterWidth", typeof(GridLength),
            typeof(ResponsiveMasterDetails), new PropertyMetadata(DefaultMasterWidth));

        // Two-way by default, so when ShowDetails assigns Detail, the new item is pushed back to a
        // bound source.
        DetailProperty = DependencyProperty.Register("Detail", typeof(object), typeof(ResponsiveMasterDetails),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        DetailTemplateProperty = DependencyProperty.Register("DetailTemplate", typeof(DataTemplate),
            typeof(ResponsiveMasterDetails), new PropertyMetadata(null));

        DetailTemplateSelectorProperty = DependencyProperty.Register("DetailTemplateSelector",
            typeof(DataTemplateSelector), typeof(ResponsiveMasterDetails), new PropertyMetadata(null));

        MasterProperty = DependencyProperty.Register("Master", typeof(object), typeof(ResponsiveMasterDetails),
            new PropertyMetadata(null));

        MasterTemplateProperty = DependencyProperty.Register("MasterTemplate", typeof(DataTemplate),
            typeof(ResponsiveMasterDetails), new PropertyMetadata(null));

        MasterTemplateSelectorProperty = DependencyProperty.Register("MasterTemplateSelector",
            typeof(DataTemplateSelector), typeof(ResponsiveMasterDetails), new PropertyMetadata(null));

        UseParentWidthProperty = DependencyProperty.Register("UseParentWidth", typeof(bool),
            typeof(ResponsiveMasterDetails), new PropertyMetadata(false));

        // Points the control at its default style, whose template supplies the visual parts.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponsiveMasterDetails), new FrameworkPropertyMetadata(typeof(ResponsiveMasterDetails)));
    }

    /// <summary>
    /// Initializes the instance of the <see cref="ResponsiveMasterDetails"/>.
    /// </summary>
    public ResponsiveMasterDetails() {
        // The first layout pass waits for Loaded, when the width and the parent are available.
        Loaded += OnLoaded;

        // ShowDetail routed commands raised inside this control reach ShowDetails(object,
        // ExecutedRoutedEventArgs) through this binding.
        MasterDetailsCommands.AddShowDetailCommandBinding(this, ShowDetails);
    }

    /// <summary>
    /// Called whenever this component has been loaded and is visible. Initializes the layout
    /// and makes it responsive.
    /// </summary>
    /// <param name="sender">The <see cref="ResponsiveMasterDetails"/> component.</param>
    /// <param name="e">The event data associated with loading the component.</param>
    void OnLoaded(object sender, RoutedEventArgs e) {
        // Unsubscribing keeps initialization to the first load only. Later reloads rely on width
        // and template changes to recalculate.
        Loaded -= OnLoaded;

        InitializeLayout();
    }

    /// <inheritdoc />
    public override void OnApplyTemplate() {
        base.OnApplyTemplate();

        // The template can be applied before Loaded. In that case this call is a no-op because
        // _isInitialized is still false.
        RecalculateLayout();
    }

    /// <inheritdoc />
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo) {
        base.OnRenderSizeChanged(sizeInfo);

        // Only width affects the layout choice, so height-only changes are ignored.
        if (sizeInfo.WidthChanged) {
            RecalculateLayout();
        }
    }

    void InitializeLayout() {
        // Calls RecalculateLayoutUnsafe directly because RecalculateLayout would skip while
        // _isInitialized is false. The flag is set afterwards, so this first pass never chooses
        // Detail.
        RunUpdateDisplayAction(RecalculateLayoutUnsafe);

        _isInitialized = true;
    }

    void RecalculateLayout() {
        // Recalculate if the layout has already been initialized
        if (_isInitialized) {

            RunUpdateDisplayAction(RecalculateLayoutUnsafe);

        }
    }

    private void RecalculateLayoutUnsafe() {

        // With UseParentWidth set, a parent narrower than this control can collapse it, and a
        // wider one can expand it.
        double width = this.CalculateActualWidth();

        // If the width cannot be calculated, skip the process
        if (Double.IsNaN(width) || width <= 0) {
            // Before measurement ActualWidth is 0, so Display keeps its current value instead of
            // collapsing to a single pane.
            return;
        }

        // Example: width 700 and MasterWidth 340 leave 360, which is at most the default 400, so
        // the control is minimized. Width 800 leaves 460, so it expands.
        double availableWidth = width - MasterWidth.Value;

        // The available space for the detail component is not more than 'MinContentSize',
        // only one component should be shown
        if (availableWidth <= MinContentSize) {
            ShowMinimized();
            return;
        }

        ShowExpanded();
    }

    double CalculateActualWidth() {
        if (UseParentWidth) {
            // Parent is the logical parent. When it is not a FrameworkElement, the control's own
            // width is used.
            if (Parent is FrameworkElement fwElement) {
                return fwElement.ActualWidth;
            }
        }

        return ActualWidth;
    }

    void ShowExpanded() {
        // With no forced type this writes DisplayType's zero value. With a forced type the forced
        // value is written, and coercion would enforce it anyway.
        Display = ForcedDisplayType.GetValueOrDefault();
    }

    void ShowMinimized() {

        // A forced type applies in the minimized state as well as the expanded one.
        if (ForcedDisplayType.HasValue) {

            Display = ForcedDisplayType.Value;

        } else if (Display == DisplayType.Both) {

            // Only the transition from Both picks a pane. An existing Master or Detail choice
            // survives resizes, so a pane the user switched to stays shown. Example: after
            // initialization, shrinking from Both with Detail set shows Detail, and with Detail
            // null shows Master.
            Display = Detail != null && _isInitialized ? DisplayType.Detail : DisplayType.Master;

        }
    }

    static void ForcedDisplayTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
        if (d is ResponsiveMasterDetails masterDetails) {
            // ForcedDisplayType only reaches Display by a new write to it during recalculation.
            // Before the first load, a changed forced type takes effect only when Display is next
            // set.
            masterDetails.RecalculateLayout();
        }
    }

    static void DisplayTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {

        if (d is ResponsiveMasterDetails masterDetails) {

            // Both commands' can-execute results depend on Display, so they are refreshed before
            // listeners hear of the change.
            masterDetails.UpdateCommands();
            masterDetails.RaiseDisplayChanged();

        }
    }

    static object CoerceDisplayType(DependencyObject d, object baseValue) {
        ResponsiveMasterDetails masterDetails = d as ResponsiveMasterDetails;

        if (masterDetails != null) {
            DisplayType? forcedDisplayType = masterDetails.ForcedDisplayType;

            if (forcedDisplayType.HasValue) {
                // A forced type replaces any base value, so callers cannot set Display to anything
                // else while it is set.
                return forcedDisplayType.GetValueOrDefault();
            }
        }

        // A null forced type, or a target of another type, keeps the requested value.
        return baseValue;
    }

    void UpdateCommands() {
        _showMasterCommand?.RaiseCanExecuteChanged();
        _showDetailCommand?.RaiseCanExecuteChanged();
    }

    bool CanShowMaster() {
        // Going back to the master is only meaningful from the single-pane Detail view, and never
        // while a type is forced.
        return Display == DisplayType.Detail && !ForcedDisplayType.HasValue;
    }

    void ShowMaster() {
        if (CanShowMaster()) {
            Display = DisplayType.Master;
        }
    }

    void ShowDetails(object sender, ExecutedRoutedEventArgs e) {
        // An outer control of this type sees the routed command after an inner one has marked it
        // handled, so only the innermost control acts.
        if (e.Handled) {
            return;
        }

        ShowDetails(e.Parameter);

        // Marked handled even when CanShowDetails rejected the parameter, so outer controls do not
        // act on it either.
        e.Handled = true;
    }

    bool CanShowDetails(object detail) {
        // A null detail is rejected. In Both, the item is shown without switching panes. In
        // Detail, the command is disabled until the user returns to the master.
        return detail != null && !ForcedDisplayType.HasValue && Display is DisplayType.Master or DisplayType.Both;
    }

    void ShowDetails(object detail) {
        if (CanShowDetails(detail)) {
            // Detail is assigned before Display changes, so DisplayChanged handlers already see
            // the new item.
            Detail = detail;

            // In Both, only Detail changes and Display stays Both.
            if (Display == DisplayType.Master) {
                Display = DisplayType.Detail;
            }
        }
    }

    void RunUpdateDisplayAction(Action action) {
        // Drops the action entirely when another update is in progress, so nested layout requests
        // are lost rather than deferred.
        if (_isUpdatingDisplay) {
            return;
        }

        _isUpdatingDisplay = true;
        action?.Invoke();
        _isUpdatingDisplay = false;
    }

    void RaiseDisplayChanged() {
        // A new args object is built on each raise, and RaiseEvent sets this control as its
        // source.
        RoutedEventArgs args = new RoutedEventArgs(DisplayChangedEvent);
        RaiseEvent(args);
    }
}
