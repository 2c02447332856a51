/*
 * A header bar that shows a title, a subtitle, back and close buttons and a list of action items,
 * each hosted in a DetailBarItemPresenter container. When the template is applied, the back button
 * is kept so its visibility can follow BackCommand's CanExecute, and the DetailBarPanel is kept so
 * its layout can be redone. Any change to Items, ItemsSource or DataContext queues a background
 * relayout. Static helpers find a usable DetailBar under an element and run its back or close
 * command.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// These attributes tell design tools that the two base-style properties take styles targeting
/// TextBlock.
/// </summary>
[StyleTypedProperty(Property = "TitleTextBaseStyle", StyleTargetType = typeof(TextBlock))]
[StyleTypedProperty(Property = "SubTitleTextBaseStyle", StyleTargetType = typeof(TextBlock))]
public class DetailBar : ItemsControl
{
    /// <summary>
    /// Public string names for the primary, secondary and icon button styles and their menu forms.
    /// </summary>
    public const string DetailBarPrimaryButtonStyle = "DetailBarPrimaryButtonStyle";
    public const string DetailBarSecondaryButtonStyle = "DetailBarSecondaryButtonStyle";
    public const string DetailBarPrimaryMenuButtonStyle = "DetailBarPrimaryMenuButtonStyle";
    public const string DetailBarSecondaryMenuButtonStyle = "DetailBarSecondaryMenuButtonStyle";
    public const string DetailBarIconButtonStyle = "DetailBarIconButtonStyle";
    public const string DetailBarIconMenuButtonStyle = "DetailBarIconMenuButtonStyle";

    /// <summary>
    /// Changing BackCommand moves the CanExecuteChanged subscription to the new command and
    /// rechecks back-button visibility.
    /// </summary>
    public static readonly DependencyProperty BackCommandProperty =
        DependencyProperty.Register(nameof(BackCommand),
            typeof(ICommand),
            typeof(DetailBar),
            new PropertyMetadata(null, OnBackCommandChanged));

    public static readonly DependencyProperty CloseCommandProperty =
        DependencyProperty.Register(nameof(CloseCommand),
            typeof(ICommand),
            typeof(DetailBar),
            new PropertyMetadata(null));

    /// <summary>
    /// Starts collapsed; unlike the back button, nothing in this class derives it from
    /// CloseCommand.
    /// </summary>
    public static readonly DependencyProperty CloseVisibleProperty =
        DependencyProperty.Register(nameof(CloseVisible),
            typeof(Visibility),
            typeof(DetailBar),
            new PropertyMetadata(Visibility.Collapsed));

    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(nameof(Title),
            typeof(object),
            typeof(DetailBar),
            new PropertyMetadata(null));

    public static readonly DependencyProperty TitleTemplateProperty =
        DependencyProperty.Register(nameof(TitleTemplate),
            typeof(DataTemplate),
            typeof(DetailBar),
            new PropertyMetadata(null));

    public static readonly DependencyProperty SubTitleProperty =
        DependencyProperty.Register(nameof(SubTitle),
            typeof(object),
            typeof(DetailBar),
            new PropertyMetadata(null));

    public static readonly DependencyProperty SubTitleTemplateProperty =
        DependencyProperty.Register(nameof(SubTitleTemplate),
            typeof(DataTemplate),
            typeof(DetailBar),
            new PropertyMetadata(null));

    public static readonly DependencyProperty MinTitleWidthProperty =
        DependencyProperty.Register(nameof(MinTitleWidth),
            typeof(double),
            typeof(DetailBar),
            new PropertyMetadata(320.0));

    public static readonly DependencyProperty TitleTextBaseStyleProperty =
        DependencyProperty.Register(nameof(TitleTextBaseStyle),
            typeof(Style),
            typeof(DetailBar),
            new PropertyMetadata(null));

    public static readonly DependencyProperty SubTitleTextBaseStyleProperty =
        DependencyProperty.Register(nameof(SubTitleTextBaseStyle),
            typeof(Style),
            typeof(DetailBar),
            new PropertyMetadata(null));

    /// <summary>
    /// Both template parts stay null when the template lacks them, and every use checks for null.
    /// </summary>
    private DetailBarPanel? _detailBarPanel;
    private ButtonBase? _backButton;

    public ICommand BackCommand
    {
        get { return (ICommand)GetValue(BackCommandProperty); }
        set { SetValue(BackCommandProperty, value); }
    }

    public ICommand CloseCommand
    {
        get { return (ICommand)GetValue(CloseCommandProperty); }
        set { SetValue(CloseCommandProperty, value); }
    }

    public Visibility CloseVisible
    {
        get { return (Visibility)GetValue(CloseVisibleProperty); }
        set { SetValue(CloseVisibleProperty, value); }
    }

    public object Title
    {
        get { return GetValue(TitleProperty); }
        set { SetValue(TitleProperty, value); }
    }

    public DataTemplate TitleTemplate
    {
        get { return (DataTemplate)GetValue(TitleTemplateProperty); }
        set { SetValue(TitleTemplateProperty, value); }
    }

    public object SubTitle
    {
        get { return GetValue(SubTitleProperty); }
        set { SetValue(SubTitleProperty, value); }
    }

    public DataTemplate SubTitleTemplate
    {
        get { return (DataTemplate)GetValue(SubTitleTemplateProperty); }
        set { SetValue(SubTitleTemplateProperty, value); }
    }

    public double MinTitleWidth
    {
        get { return (double)GetValue(MinTitleWidthProperty); }
        set { SetValue(MinTitleWidthProperty, value); }
    }

    public Style TitleTextBaseStyle
    {
        get { return (Style)GetValue(TitleTextBaseStyleProperty); }
        set { SetValue(TitleTextBaseStyleProperty, value); }
    }

    public Style SubTitleTextBaseStyle
    {
        get { return (Style)GetValue(SubTitleTextBaseStyleProperty); }
        set { SetValue(SubTitleTextBaseStyleProperty, value); }
    }

    static DetailBar()
    {
        // Points the default style lookup at this type, so the theme's DetailBar style supplies
        // the template.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(DetailBar),
            new FrameworkPropertyMetadata(typeof(DetailBar)));
    }

    public DetailBar()
    {
        DataContextChanged += OnDataContextChanged;
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // The parts are found before UpdateBackVisibility runs, since that method does nothing
        // while the back button is unknown.
        _backButton = Template.FindName("PART_BackButton", this) as ButtonBase;
        _detailBarPanel = Template.FindName("PART_DetailBarPanel", this) as DetailBarPanel;
        // Base styles are applied only here, when the template is applied; the two style
        // properties have no change callback.
        ApplyBaseTitleStyle("PART_Title", TitleTextBaseStyle);
        ApplyBaseTitleStyle("PART_SubTitle", SubTitleTextBaseStyle);
        UpdateBackVisibility();
    }

    /// <summary>
    /// Items that are already DetailBarItemPresenter instances serve as their own containers; every
    /// other item is wrapped in a new one.
    /// </summary>
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is DetailBarItemPresenter;
    }
    
    protected override DependencyObject GetContainerForItemOverride()
    {
        return new DetailBarItemPresenter();
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        DispatchInvalidatePanel();
    }
    
    protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
    {
        base.OnItemsSourceChanged(oldValue, newValue);
        DispatchInvalidatePanel();
    }
    
    protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
    {
        base.OnItemsChanged(e);
        DispatchInvalidatePanel();
    }

    private void ApplyBaseTitleStyle(string partName, Style? baseStyle)
    {
        // Rebasing needs a presenter with that name, a non-null base style and an implicit
        // TextBlock style in the presenter's own resources; otherwise nothing changes.
        if (Template.FindName(partName, this) is ContentPresenter presenter && baseStyle != null &&
            presenter.Resources.Contains(typeof(TextBlock)))
        {
            var style = (Style)presenter.Resources[typeof(TextBlock)];
            // The existing resource style is changed in place, so every TextBlock under that
            // presenter using it inherits the base style's setters.
            style.BasedOn = baseStyle;
        }
    }
    
    private void DispatchInvalidatePanel()
    {
        // Background priority runs the relayout after pending binding and layout work, so it sees
        // newly generated containers.
        Dispatcher?.BeginInvoke(new Action(InvalidatePanel), DispatcherPriority.Background);
    }
    
    private void InvalidatePanel()
    {
        this.InvalidateFrameworkLayout();
        // The panel may be absent before the template is applied, in which case only the bar is
        // invalidated.
        _detailBarPanel?.InvalidateFrameworkLayout();
    }

    private static void OnBackCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is DetailBar bar)
            bar.OnBackCommandChanged((ICommand)e.OldValue, (ICommand)e.NewValue);
    }

    private void OnBackCommandChanged(ICommand oldValue, ICommand? newValue)
    {
        // Unsubscribing from the old command stops it from calling back into this bar after it is
        // replaced.
        if (oldValue != null)
            oldValue.CanExecuteChanged -= OnBackCommandCanExecuteChanged;
        if (newValue != null)
            newValue.CanExecuteChanged += OnBackCommandCanExecuteChanged;

        UpdateBackVisibility();
    }

    private void OnBackCommandCanExecuteChanged(object? sender, EventArgs e)
    {
        UpdateBackVisibility();
    }

    private void UpdateBackVisibility()
    {
        if (_backButton == null)
            return;
        // The back button shows only when a command is set and CanExecute(null) returns true; a
        // null command yields null, which is not true, so the button collapses.
        _backButton.Visibility = BackCommand?.CanExecute(null) == true ? Visibility.Visible : Visibility.Collapsed;
    }

    protected override AutomationPeer? OnCreateAutomationPeer()
    {
        return new FrameworkElementAutomationPeer(this);
    }

    public static void ExecuteVisibleBackCommand(FrameworkElement relativeElement)
    {
        // Picks the first DetailBar the visual search yields that is visible and enabled and whose
        // back command can run now; if none matches, nothing happens.
        var check = relativeElement.FindVisualChildren<DetailBar>()
            .FirstOrDefault(x => x.IsVisible && x.IsEnabled && x.BackCommand != null && x.BackCommand.CanExecute(null));
        check?.BackCommand?.Execute(null);
    }
    
    public static void ExecuteVisibleCloseCommand(FrameworkElement relativeElement)
    {
        // Same search as ExecuteVisibleBackCommand, testing CloseCommand instead; with nested
        // bars, the one FindVisualChildren returns first wins.
        var check = relativeElement.FindVisualChildren<DetailBar>()
            .FirstOrDefault(x => x.IsVisible && x.IsEnabled && x.CloseCommand != null && x.CloseCommand.CanExecute(null));
        check?.CloseCommand?.Execute(null);
    }
}
