/*
 * A form view that couples a side navigation menu with a detail content area and moves keyboard
 * focus inside them. Display switches between Masters, Details and CombinedMasterDetail; menu
 * selection changes and Display changes drive each other, and the last selected item is remembered
 * so Details can reselect it. Focus requests come from two trackers, one by content item id and
 * one by issue, and they run as dispatcher operations, like the auto-focus on selection. A shared
 * _isFocusing flag allows one focus operation at a time, and requests arriving meanwhile are
 * dropped. Content is reached through the PART_DetailContentPresenter template part.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls;

using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Helpers;
using MagicFocus;
using ViewModels.MvvmSupport;
using ViewModels.Responsive;

public class FormControl : Control
{
    /// <summary>
    /// Registers every dependency property and the default style key, so the static readonly fields
    /// below are assigned before any instance exists. Display starts as Details and
    /// AutoFocusEnabled as false, so selecting a section focuses nothing until AutoFocusEnabled is
    /// set.
    /// </summary>
    static FormControl()
    {
        NavigationMenuProperty = DependencyProperty.Register(
            nameof(NavigationMenu),
            typeof(SideNavigationMenu),
            typeof(FormControl),
            new PropertyMetadata(null, OnNavigationMenuChanged));

        DisplayProperty = DependencyProperty.Register(
            nameof(Display),
            typeof(DisplayType),
            typeof(FormControl),
            new PropertyMetadata(DisplayType.Details, OnDisplayChanged));

        DetailTemplateProperty = DependencyProperty.Register(
            nameof(DetailTemplate),
            typeof(DataTemplate),
            typeof(FormControl),
            new PropertyMetadata(null));

        DetailTemplateSelectorProperty = DependencyProperty.Register(
            nameof(DetailTemplateSelector),
            typeof(DataTemplateSelector),
            typeof(FormControl),
            new PropertyMetadata(null));

        FocusTrackerProperty = DependencyProperty.Register(
            nameof(FocusTracker),
            typeof(IRequestFocus),
            typeof(FormControl),
            new PropertyMetadata(null, OnFocusTrackerChanged));

        IssueFocusTrackerProperty = DependencyProperty.Register(
            nameof(IssueFocusTracker),
            typeof(IRequestIssueFocus),
            typeof(FormControl),
            new PropertyMetadata(null, OnIssueFocusTrackerChanged));

        AutoFocusEnabledProperty = DependencyProperty.Register(
            nameof(AutoFocusEnabled),
            typeof(bool),
            typeof(FormControl),
            new PropertyMetadata(false));

        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(FormControl),
            new FrameworkPropertyMetadata(typeof(FormControl)));
    }

    /// <summary>
    /// Detail ContentPresenter from the template; the focus helpers search it for a
    /// FormContentItemsControl.
    /// </summary>
    private ContentPresenter _detail;
    /// <summary>
    /// Last non-null menu selection, restored when Display becomes Details; only ResetLastSelected
    /// clears it.
    /// </summary>
    private object           _lastSelected;
    /// <summary>
    /// Set while a focus operation is pending; every focus entry point checks it and returns
    /// without queuing anything when it is set.
    /// </summary>
    private bool             _isFocusing = false;

    public static readonly DependencyProperty NavigationMenuProperty;
    public static readonly DependencyProperty DisplayProperty;
    public static readonly DependencyProperty DetailTemplateProperty;
    public static readonly DependencyProperty DetailTemplateSelectorProperty;
    public static readonly DependencyProperty FocusTrackerProperty;
    public static readonly DependencyProperty IssueFocusTrackerProperty;
    public static readonly DependencyProperty AutoFocusEnabledProperty;

    public SideNavigationMenu NavigationMenu
    {
        get => (SideNavigationMenu)GetValue(NavigationMenuProperty);
        set => SetValue(NavigationMenuProperty, value);
    }

    public DisplayType Display
    {
        get => (DisplayType)GetValue(DisplayProperty);
        set => SetValue(DisplayProperty, value);
    }

    public DataTemplate DetailTemplate
    {
        get => (DataTemplate)GetValue(DetailTemplateProperty);
        set => SetValue(DetailTemplateProperty, value);
    }

    public DataTemplateSelector DetailTemplateSelector
    {
        get => (DataTemplateSelector)GetValue(DetailTemplateSelectorProperty);
        set => SetValue(DetailTemplateSelectorProperty, value);
    }

    public IRequestFocus FocusTracker
    {
        get => (IRequestFocus)GetValue(FocusTrackerProperty);
        set => SetValue(FocusTrackerProperty, value);
    }

    public IRequestIssueFocus IssueFocusTracker
    {
        get => (IRequestIssueFocus)GetValue(IssueFocusTrackerProperty);
        set => SetValue(IssueFocusTrackerProperty, value);
    }

    public bool AutoFocusEnabled
    {
        get => (bool)GetValue(AutoFocusEnabledProperty);
        set => SetValue(AutoFocusEnabledProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        _detail = Template.FindName("PART_DetailContentPresenter", this) as ContentPresenter;
    }

    private static void OnNavigationMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FormControl control)
        {
            control.OnNavigationMenuChanged((SideNavigationMenu)e.OldValue, (SideNavigationMenu)e.NewValue);
        }
    }

    /// <summary>
    /// Moves the SelectedItemChanged subscription from the old menu to the new one, so only the
    /// current menu drives this control.
    /// </summary>
    private void OnNavigationMenuChanged(SideNavigationMenu oldValue, SideNavigationMenu newValue)
    {
        if (oldValue != null)
        {
            oldValue.SelectedItemChanged -= NavigationMenuOnSelectedItemChanged;
        }

        if (newValue != null)
        {
            newValue.SelectedItemChanged += NavigationMenuOnSelectedItemChanged;
        }
    }

    /// <summary>
    /// A new selection is remembered; in Masters it switches Display to CombinedMasterDetail, whose
    /// change handler starts the focus attempt, and in other modes focus is attempted directly.
    /// When the selection is cleared, CombinedMasterDetail falls back to Masters and other modes
    /// stay as they are.
    /// </summary>
    private void NavigationMenuOnSelectedItemChanged(object sender, RoutedEventArgs e)
    {
        if (NavigationMenu.SelectedItem != null)
        {
            _lastSelected = NavigationMenu.SelectedItem;

            if (Display == DisplayType.Masters)
            {
                Display = DisplayType.CombinedMasterDetail;
            }
            else
            {
                FireAndForgetTryFocusFirstFieldInSelectedSection();
            }
        }
        else
        {
            if (Display == DisplayType.CombinedMasterDetail)
            {
                Display = DisplayType.Masters;
            }
        }
    }

    private static void OnDisplayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FormControl control)
        {
            control.OnDisplayChanged();
        }
    }

    /// <summary>
    /// Masters clears the menu selection, Details reselects the remembered item, and
    /// CombinedMasterDetail tries to focus the selected section. If clearing raises
    /// SelectedItemChanged, Display is already Masters, so that handler changes nothing.
    /// </summary>
    private void OnDisplayChanged()
    {
        if (Display == DisplayType.Masters)
        {
            UnSelectNavigation();
        }

        if (Display == DisplayType.Details)
        {
            ReSelectLast();
        }

        if (Display == DisplayType.CombinedMasterDetail)
        {
            FireAndForgetTryFocusFirstFieldInSelectedSection();
        }
    }

    private void UnSelectNavigation()
    {
        NavigationMenu?.ClearSelectedItem();
    }

    private void ReSelectLast()
    {
        NavigationMenu?.SetSelectedItem(_lastSelected);
    }

    /// <summary>
    /// Only CombinedMasterDetail changes; Details and Masters stay as they are.
    /// </summary>
    private void SetDisplayToMasterIfDetail()
    {
        if (Display == DisplayType.CombinedMasterDetail)
        {
            Display = DisplayType.Masters;
        }
    }

    /// <summary>
    /// After this, a switch to Details passes null to SetSelectedItem.
    /// </summary>
    internal void ResetLastSelected()
    {
        _lastSelected = null;
    }

    private static void OnFocusTrackerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FormControl control)
        {
            control.OnFocusTrackerChanged((IRequestFocus)e.NewValue);
        }
    }

    /// <summary>
    /// The tracker calls FocusTrackerOnRequestFocus with a content item id.
    /// </summary>
    private void OnFocusTrackerChanged(IRequestFocus newTracker)
    {
        if (newTracker != null)
        {
            newTracker.RegisterForFocusRequest(FocusTrackerOnRequestFocus);
        }
    }

    /// <summary>
    /// The flag is set before awaiting the dispatched operation and cleared after it completes, so
    /// requests during that time are ignored rather than queued.
    /// </summary>
    private async void FocusTrackerOnRequestFocus(string id)
    {
        if (!_isFocusing)
        {
            _isFocusing = true;
            await DispatchFocusItemById(id);
            _isFocusing = false;
        }
    }

    private DispatcherOperation DispatchFocusItemById(string id)
    {
        // Runs at Background priority, after higher-priority layout and render work already
        // queued. If no loaded item has the id, content is null, BringIntoView is skipped and
        // TryFocusFirstNonButton does nothing.
        return Dispatcher.BeginInvoke(
            DispatcherPriority.Background,
            new Action(
                () =>
                {
                    FrameworkElement content = FindLoadedFormContentItemById(id);
                    content?.BringIntoView();
                    TryFocusFirstNonButton(content);
                    return;
                }));
    }

    /// <summary>
    /// Moves focus forward from the item, then keeps moving from each newly focused element while
    /// its exact type is SvgButton, so subclasses do not match. Example: an item holding two
    /// SvgButtons and then a TextBox moves three times and ends on the TextBox. It stops early if
    /// MoveFocus fails or the focused element is not a FrameworkElement.
    /// </summary>
    private void TryFocusFirstNonButton(FrameworkElement content)
    {
        bool result;
        do
        {
            result = TryFocusFirstField(content);
            content = Keyboard.FocusedElement as FrameworkElement;
        }
        while (result && content != null && IsFocusedElementOfAnyType(typeof(SvgButton)));
    }

    private static bool IsFocusedElementOfAnyType(params Type[] types)
    {
        Type focusedElementType = Keyboard.FocusedElement?.GetType();
        return focusedElementType != null && types.Any(x => x == focusedElementType);
    }

    private void FireAndForgetTryFocusFirstFieldInSelectedSection()
    {
        // The returned task is discarded, so callers go on without waiting for focus.
        _ = TryFocusFirstFieldInSelectedSectionAsync();
    }

    /// <summary>
    /// Needs AutoFocusEnabled and no pending focus. It scrolls the content list to the top, then
    /// focuses its first field in an operation queued at Background priority; if no
    /// FormContentItemsControl is found, it only resets the flag.
    /// </summary>
    private async Task TryFocusFirstFieldInSelectedSectionAsync()
    {
        if (!_isFocusing && AutoFocusEnabled)
        {
            _isFocusing = true;

            FormContentItemsControl items = _detail.FindVisualChild<FormContentItemsControl>();

            if (items != null)
            {
                items.ScrollToTop();

                await Dispatcher.InvokeAsync(
                    () =>
                    {
                        TryFocusFirstField(items);

                        return;
                    },
                    DispatcherPriority.Background);
            }

            _isFocusing = false;
        }
    }

    private bool TryFocusFirstField(FrameworkElement content)
    {
        if (content == null)
        {
            return false;
        }

        // Tab-order traversal starting from content; the result says whether focus moved.
        return content.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
    }

    private FrameworkElement FindLoadedFormContentItemById(string id)
    {
        return _detail.FindVisualChild<FormContentItemsControl>()?.FindContentItemById(id);
    }

    private static void OnIssueFocusTrackerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FormControl control)
        {
            control.OnIssueFocusTrackerChanged((IRequestIssueFocus)e.NewValue);
        }
    }

    /// <summary>
    /// The tracker calls IssueFocusTrackingOnFocusChanged with the issue to show.
    /// </summary>
    private void OnIssueFocusTrackerChanged(IRequestIssueFocus newTracker)
    {
        if (newTracker != null)
        {
            newTracker.RegisterForFocusRequest(IssueFocusTrackingOnFocusChanged);
        }
    }

    /// <summary>
    /// The flag is set before the issue's section is selected, so any auto-focus started by that
    /// selection, directly or through the switch to CombinedMasterDetail, returns at once and the
    /// issue-specific focus below wins. A null issue selects nothing, and the dispatched operation
    /// does nothing.
    /// </summary>
    private async void IssueFocusTrackingOnFocusChanged(IFocusableIssue issue)
    {
        if (!_isFocusing)
        {
            _isFocusing = true;

            SelectNavigationItem(issue?.ParentSection);
            await DispatchMagicFocusIssue(issue);

            _isFocusing = false;
        }
    }

    private DispatcherOperation DispatchMagicFocusIssue(IFocusableIssue issue)
    {
        // Three cases at Background priority: no field and no section means a form-level issue, a
        // field equal to the section means a section-level issue, and every other combination,
        // including a field without a section or a section without a field, takes the field path.
        return Dispatcher.InvokeAsync(
            () =>
            {
                if (issue != null)
                {
                    if (issue.ParentField == null && issue.ParentSection == null)
                    {
                        FocusFormIssue(issue);
                        return;
                    }

                    if (Equals(issue.ParentField, issue.ParentSection))
                    {
                        FocusSectionIssue(issue);
                        return;
                    }

                    FocusFieldIssue(issue);
                }

                return;
            },
            DispatcherPriority.Background);
    }

    private void SelectNavigationItem(object navigationItem)
    {
        if (NavigationMenu != null && navigationItem != null)
        {
            NavigationMenu.SetSelectedItem(navigationItem);
        }
    }

    /// <summary>
    /// Form-level issues go to the menu: CombinedMasterDetail drops back to Masters before the menu
    /// is asked to focus the issue.
    /// </summary>
    private void FocusFormIssue(IFocusableIssue issue)
    {
        SetDisplayToMasterIfDetail();
        NavigationMenu?.TryMagicFocus(issue);
    }

    /// <summary>
    /// If the section's menu item can be selected, the issue is focused inside the detail content;
    /// otherwise Display returns to Masters and the menu item itself is asked to focus it. If no
    /// menu item is found, nothing happens.
    /// </summary>
    private void FocusSectionIssue(IFocusableIssue issue)
    {
        SideNavigationMenuItem navigationItem = NavigationMenu?.FindNavigationMenuItem(issue.ParentSection);

        if (navigationItem != null)
        {
            if (navigationItem.CanSelect())
            {
                _detail?.TryMagicFocus(issue);
            }
            else
            {
                SetDisplayToMasterIfDetail();
                navigationItem.TryMagicFocus(issue);
            }
        }
    }

    private void FocusFieldIssue(IFocusableIssue issue)
    {
        FocusContentFieldIssue(issue);
    }

    /// <summary>
    /// Delegates to the FormContentItemsControl inside the detail area; nothing happens if none is
    /// found.
    /// </summary>
    private void FocusContentFieldIssue(IFocusableIssue issue)
    {
        _detail.FindVisualChild<FormContentItemsControl>()?.FocusFieldIssue(issue);
    }
}
