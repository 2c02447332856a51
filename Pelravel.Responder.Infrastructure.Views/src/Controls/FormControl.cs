/*
 * Master/detail form host that links a side navigation menu to a detail area and moves keyboard
 * focus when sections are chosen or issues are raised. Selecting a section switches Master to
 * Detail, and clearing the selection switches Detail back to Master. Entering Full restores the
 * last selected section. Every focus path defers its work to the dispatcher at Background priority
 * and then searches the FormContentItemsControl inside PART_DetailContentPresenter. Auto-focus, id
 * requests and issue requests share one _isFocusing flag, and new requests are dropped while one
 * is in progress.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using Pelravel.Responder.Infrastructure.Views.MagicFocus;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class FormControl : System.Windows.Controls.Control
{
    /// <summary>
    /// Template part hosting the selected section; null until the template is applied, and every
    /// detail lookup starts from it.
    /// </summary>
    private ContentPresenter _detail;
    /// <summary>
    /// Holds the last non-null menu selection, so switching to Full can select it again after
    /// Master cleared it.
    /// </summary>
    private object _lastSelected;
    private bool _isFocusing;

    public static readonly DependencyProperty NavigationMenuProperty =
        DependencyProperty.Register(nameof(NavigationMenu), typeof(SideNavigationMenu), typeof(FormControl),
            new PropertyMetadata(null, OnNavigationMenuChanged));

    /// <summary>
    /// Defaults to Full; every change runs OnDisplayChanged, which drives menu selection and
    /// auto-focus.
    /// </summary>
    public static readonly DependencyProperty DisplayProperty =
        DependencyProperty.Register(nameof(Display), typeof(DisplayType), typeof(FormControl),
            new PropertyMetadata(DisplayType.Full, OnDisplayChanged));

    public static readonly DependencyProperty DetailTemplateProperty =
        DependencyProperty.Register(nameof(DetailTemplate), typeof(DataTemplate), typeof(FormControl), new PropertyMetadata(null));

    public static readonly DependencyProperty DetailTemplateSelectorProperty =
        DependencyProperty.Register(nameof(DetailTemplateSelector), typeof(DataTemplateSelector), typeof(FormControl), new PropertyMetadata(null));

    public static readonly DependencyProperty FocusTrackerProperty =
        DependencyProperty.Register(nameof(FocusTracker), typeof(IRequestFocus), typeof(FormControl), new PropertyMetadata(null, OnFocusTrackerChanged));

    public static readonly DependencyProperty IssueFocusTrackerProperty =
        DependencyProperty.Register(nameof(IssueFocusTracker), typeof(IRequestIssueFocus), typeof(FormControl), new PropertyMetadata(null, OnIssueFocusTrackerChanged));

    /// <summary>
    /// False by default, which keeps first-field focus after section changes off until it is set.
    /// </summary>
    public static readonly DependencyProperty AutoFocusEnabledProperty =
        DependencyProperty.Register(nameof(AutoFocusEnabled), typeof(bool), typeof(FormControl), new PropertyMetadata(false));

    static FormControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(FormControl),
            new FrameworkPropertyMetadata(typeof(FormControl)));
    }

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

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new FrameworkElementAutomationPeer(this);
    }

    private static void OnNavigationMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FormControl formControl)
            formControl.OnNavigationMenuChanged((SideNavigationMenu)e.OldValue, (SideNavigationMenu)e.NewValue);
    }

    /// <summary>
    /// The handler is removed from the old menu before it is added to the new one, so replacing the
    /// menu leaves no old subscription driving this control.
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

    private void NavigationMenuOnSelectedItemChanged(object sender, RoutedEventArgs e)
    {
        // Example: in Master, choosing section A stores A and sets Detail, whose change handler
        // then auto-focuses. In Full, the same choice focuses directly. A cleared selection
        // matters only in Detail, where it returns to Master, and _lastSelected keeps its old
        // value.
        if (NavigationMenu.SelectedItem != null)
        {
            _lastSelected = NavigationMenu.SelectedItem;
            if (Display == DisplayType.Master)
            {
                Display = DisplayType.Detail;
            }
            else
            {
                FireAndForgetTryFocusFirstFieldInSelectedSection();
            }
        }
        else
        {
            if (Display == DisplayType.Detail)
            {
                Display = DisplayType.Master;
            }
        }
    }

    private static void OnDisplayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FormControl formControl)
            formControl.OnDisplayChanged();
    }

    private void OnDisplayChanged()
    {
        // Master clears the menu selection, Full restores _lastSelected, and Detail starts
        // auto-focus; only one branch runs because Display holds a single value.
        if (Display == DisplayType.Master)
        {
            UnSelectNavigation();
        }

        if (Display == DisplayType.Full)
        {
            ReSelectLast();
        }

        if (Display == DisplayType.Detail)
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

    private void SetDisplayToMasterIfDetail()
    {
        if (Display == DisplayType.Detail)
        {
            Display = DisplayType.Master;
        }
    }

    internal void ResetLastSelected()
    {
        _lastSelected = null;
    }

    private static void OnFocusTrackerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FormControl formControl)
            formControl.OnFocusTrackerChanged((IRequestFocus)e.NewValue);
    }

    private void OnFocusTrackerChanged(IRequestFocus newTracker)
    {
        newTracker?.RegisterForFocusRequest(FocusTrackerOnRequestFocus);
    }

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
        // Runs at Background priority so pending layout completes before the item is looked up; an
        // id with no loaded item does nothing.
        return Dispatcher.BeginInvoke(new Action(delegate
        {
            var formContentItem = FindLoadedFormContentItemById(id);
            if (formContentItem != null)
            {
                // Some elements can force their parent to bring themselves into view instead of this
                formContentItem.RequestBringIntoView += HandleBringIntoView;
                // The handler is attached only around the focus call, so RequestBringIntoView
                // events bubbling from the item's children stop at the item while focus moves, and
                // the item scrolls normally at all other times.
                TryFocusFirstField(formContentItem);
                formContentItem.RequestBringIntoView -= HandleBringIntoView;
            }
        }), System.Windows.Threading.DispatcherPriority.Background);
    }

    private static bool IsFocusedElementOfAnyType(params Type[] types)
    {
        var focusedElementType = Keyboard.FocusedElement?.GetType();
        return focusedElementType != null && types.Any(x => x == focusedElementType);
    }

    private void FireAndForgetTryFocusFirstFieldInSelectedSection()
    {
        // Discarding the task lets synchronous event handlers start the focus without awaiting it.
        _ = TryFocusFirstFieldInSelectedSectionAsync();
    }

    private async Task TryFocusFirstFieldInSelectedSectionAsync()
    {
        // Both conditions must hold: with AutoFocusEnabled off, or while another focus is pending,
        // nothing happens.
        if (!_isFocusing && AutoFocusEnabled)
        {
            _isFocusing = true;
            // Select first field
            var items = UIHelper.FindVisualChild<FormContentItemsControl>(_detail);
            if (items != null)
            {
                // Scrolling happens at once, while the focus search is deferred to Background
                // priority so the layout caused by the scroll is done first.
                items.ScrollToTop();
                await Dispatcher.InvokeAsync(delegate
                {
                    TryFocusFirstField(items);
                }, System.Windows.Threading.DispatcherPriority.Background);
            }

            // Also reached when no items control was found, so the guard is released on that path
            // too.
            _isFocusing = false;
        }
    }

    private void TryFocusFirstField(FrameworkElement content)
    {
        // Takes the first focusable visual descendant that is not a ButtonBase, in the order
        // FindVisualChildren yields them. The ButtonBase test excludes derived button types too,
        // unlike the exact-type check in FormContentItemsControl. If nothing matches, focus stays
        // where it was.
        var firstFocusable = UIHelper
            .FindVisualChildren<FrameworkElement>(content)
            .FirstOrDefault(x => x.Focusable && x is not ButtonBase);
        firstFocusable?.Focus();
    }

    private FrameworkElement FindLoadedFormContentItemById(string id)
    {
        var formContentItemsControl = UIHelper.FindVisualChild<FormContentItemsControl>(_detail);
        return formContentItemsControl?.FindContentItemById(id);
    }

    private static void OnIssueFocusTrackerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FormControl formControl)
            formControl.OnIssueFocusTrackerChanged((IRequestIssueFocus)e.NewValue);
    }

    private void OnIssueFocusTrackerChanged(IRequestIssueFocus newTracker)
    {
        newTracker?.RegisterForFocusRequest(IssueFocusTrackingOnFocusChanged);
    }

    private async void IssueFocusTrackingOnFocusChanged(IFocusableIssue issue)
    {
        if (!_isFocusing)
        {
            // The flag is set before the section is selected, so any auto-focus started by that
            // selection, or by a resulting switch to Detail, sees the flag and returns, leaving
            // this issue focus in control.
            _isFocusing = true;
            SelectNavigationItem(issue?.ParentSection);
            await DispatchMagicFocusIssue(issue);
            _isFocusing = false;
        }
    }

    private DispatcherOperation DispatchMagicFocusIssue(IFocusableIssue issue)
    {
        // Deferred to Background priority so the detail area of a just-selected section is laid
        // out before the search.
        return Dispatcher.InvokeAsync(delegate
        {
            if (issue != null)
            {
                // Picks a target from the issue's parents. Neither set means a form-level issue
                // handled by the menu, and an equal field and section mean a section-level issue.
                // Any other combination goes to the field's item.
                if (issue.ParentField == null && issue.ParentSection == null)
                {
                    FocusFormIssue(issue);
                }
                else
                {
                    if (Equals(issue.ParentField, issue.ParentSection))
                    {
                        FocusSectionIssue(issue);
                    }
                    else
                    {
                        FocusFieldIssue(issue);
                    }
                }
            }
        }, System.Windows.Threading.DispatcherPriority.Background);
    }

    private void SelectNavigationItem(object navigationItem)
    {
        if (NavigationMenu != null && navigationItem != null)
        {
            NavigationMenu.SetSelectedItem(navigationItem);
        }
    }

    private void FocusFormIssue(IFocusableIssue issue)
    {
        // Switches out of Detail first, then the menu handles the issue through its own
        // TryMagicFocus.
        SetDisplayToMasterIfDetail();
        NavigationMenu?.TryMagicFocus(issue);
    }

    private void FocusSectionIssue(IFocusableIssue issue)
    {
        // A section with no matching menu item is ignored. When CanSelect is true, the issue goes
        // to the first item of the detail content; otherwise the display drops to Master and the
        // menu item handles the issue.
        var navigationItem = NavigationMenu?.FindNavigationMenuItem(issue.ParentSection);
        if (navigationItem != null)
        {
            // Only attend to displayed sections
            if(navigationItem.CanSelect())
            {
                FocusFirstSectionIssue(issue);
            }
            else
            {
                SetDisplayToMasterIfDetail();
                navigationItem.TryMagicFocus(issue);
            }
        }
    }

    private void FocusFirstSectionIssue(IFocusableIssue issue)
    {
        // This method and FocusFieldIssue both look up the items control inside the detail area
        // and do nothing when it is absent.
        var content = UIHelper.FindVisualChild<FormContentItemsControl>(_detail);
        content?.FocusFirstSectionIssue(issue);
    }

    private void FocusFieldIssue(IFocusableIssue issue)
    {
        var content = UIHelper.FindVisualChild<FormContentItemsControl>(_detail);
        content?.FocusFieldIssue(issue);
    }

    private static void HandleBringIntoView(object sender, RequestBringIntoViewEventArgs e)
    {
        // Marks the request handled so it stops bubbling to ancestors that would otherwise scroll.
        e.Handled = true;
    }
}
