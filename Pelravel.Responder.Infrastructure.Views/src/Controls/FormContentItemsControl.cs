/*
 * Tree of form items that turns focus requests into keyboard focus. Each tracker bound through the
 * two properties gets a callback, and every request is queued on the dispatcher at Background
 * priority before the matching item is looked up. Id requests scroll the item into view and step
 * focus forward past SvgButton instances. Issue requests find the item by its data context and
 * pass the issue to that item's own TryMagicFocus. A shared _isFocusing flag drops any request
 * that arrives while an earlier one is still pending.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;
using Pelravel.Responder.Infrastructure.Views.MagicFocus;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class FormContentItemsControl : TreeView
{
    /// <summary>
    /// Taken from the template part PART_ScrollViewer; it is null before the template is applied or
    /// when the part is absent, and ScrollToTop then does nothing.
    /// </summary>
    private ScrollViewer _scrollViewer;
    /// <summary>
    /// True while a dispatched focus operation is awaited; both tracker callbacks check it, so a
    /// request arriving in that time is dropped rather than queued.
    /// </summary>
    private bool _isFocusing;

    public static readonly DependencyProperty FocusTrackerProperty =
        DependencyProperty.Register(nameof(FocusTracker), typeof(IRequestFocus), typeof(FormContentItemsControl),
            new PropertyMetadata(null, OnFocusTrackerChanged));

    public static readonly DependencyProperty IssueFocusTrackerProperty =
        DependencyProperty.Register(nameof(IssueFocusTracker), typeof(IRequestIssueFocus), typeof(FormContentItemsControl),
            new PropertyMetadata(null, OnIssueFocusTrackerChanged));

    static FormContentItemsControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(FormContentItemsControl),
            new FrameworkPropertyMetadata(typeof(FormContentItemsControl)));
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

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        _scrollViewer = Template.FindName("PART_ScrollViewer", this) as ScrollViewer;
    }

    /// <summary>
    /// Every generated container is a FormContentItem, and items that already are one are used
    /// directly, so the lookups below always deal in FormContentItem.
    /// </summary>
    protected override DependencyObject GetContainerForItemOverride()
    {
        return new FormContentItem();
    }

    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is FormContentItem;
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        // Use SHIFT-TAB to move focus to the previous element
        if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift) && e.Key == Key.Tab)
        {
            (Keyboard.FocusedElement as FrameworkElement)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            // Marking the key handled keeps later KeyDown handlers that skip handled events from
            // acting on the same Shift+Tab.
            e.Handled = true;
        }

        base.OnPreviewKeyDown(e);
    }

    private static void OnFocusTrackerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FormContentItemsControl contentItemsControl)
            contentItemsControl.OnFocusTrackerChanged((IRequestFocus)e.NewValue);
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
            // The flag is cleared only after the delegate has run, because awaiting the
            // DispatcherOperation resumes once the Background-priority work completes.
            await DispatchFocusItemById(id);
            _isFocusing = false;
        }
    }

    private DispatcherOperation DispatchFocusItemById(string id)
    {
        // Background priority lets pending layout and rendering finish first. An unknown id leaves
        // formContentItem null, so BringIntoView is skipped and the focus helper returns at once.
        return Dispatcher.BeginInvoke(new Action(delegate
        {
            var formContentItem = FindContentItemById(id);
            formContentItem?.BringIntoView();
            TryFocusFirstNonButton(formContentItem);
        }), System.Windows.Threading.DispatcherPriority.Background);
    }

    private void TryFocusFirstNonButton(FrameworkElement content)
    {
        // Keep moving focus forward while it lands on a button
        bool TryFocusNext()
        {
            var focusMoved = TryFocusFirstField(content);
            content = Keyboard.FocusedElement as FrameworkElement;
            return focusMoved;
        }
        // Each pass moves focus Next from the current element and then continues from whatever
        // became focused. Example: focus moves from the item onto an SvgButton, the next pass
        // starts at that button and lands on a TextBox, and the loop stops because the type no
        // longer matches. It also stops when a move fails or the focused element is not a
        // FrameworkElement.
        while (TryFocusNext()
               && content is not null
               && IsFocusedElementOfAnyType(typeof(SvgButton))) { }
    }

    private static bool IsFocusedElementOfAnyType(params Type[] types)
    {
        var focusedElementType = Keyboard.FocusedElement?.GetType();
        // Compares exact runtime types, so a class derived from SvgButton does not count as a
        // button here.
        return focusedElementType != null && types.Any(x => x == focusedElementType);
    }

    private bool TryFocusFirstField(FrameworkElement content)
    {
        // Null content returns false, which ends the caller's loop on its first pass.
        if (content is null)
            return false;

        return content.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
    }

    private static void OnIssueFocusTrackerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FormContentItemsControl contentItemsControl)
            contentItemsControl.OnIssueFocusTrackerChanged((IRequestIssueFocus)e.NewValue);
    }

    private void OnIssueFocusTrackerChanged(IRequestIssueFocus newTracker)
    {
        newTracker?.RegisterForFocusRequest(TryMagicFocus);
    }

    public async void TryMagicFocus(IFocusableIssue issue)
    {
        if (!_isFocusing)
        {
            _isFocusing = true;
            await DispatchMagicFocusIssue(issue);
            _isFocusing = false;
        }
    }

    private DispatcherOperation DispatchMagicFocusIssue(IFocusableIssue issue)
    {
        return Dispatcher.InvokeAsync(delegate
        {
            if (issue != null)
            {
                FocusFieldIssue(issue);
            }
        }, System.Windows.Threading.DispatcherPriority.Background);
    }

    public void FocusFieldIssue(IFocusableIssue issue)
    {
        // Matches the item whose DataContext equals the issue's ParentField, and ignores the issue
        // when there is no match. This method skips the _isFocusing guard, so FormControl's
        // dispatch can call it directly.
        var formContentItem = FindContentItemByDataContext(issue.ParentField);
        if (formContentItem == null)
            return;

        formContentItem.TryMagicFocus(issue);
    }

    public void FocusFirstSectionIssue(IFocusableIssue issue)
    {
        var formContentItem = FindFirstTreeViewItem(issue.ParentError);
        if (formContentItem == null)
            return;

        formContentItem.TryMagicFocus(issue);
    }

    public void ScrollToTop()
    {
        _scrollViewer?.ScrollToTop();
    }

    public FormContentItem FindContentItemByDataContext(object item)
    {
        return this.FindTreeViewItem<FormContentItem>(x => Equals(x.DataContext, item));
    }

    public FormContentItem FindContentItemById(string id)
    {
        return this.FindTreeViewItem<FormContentItem>(x => Equals(x.Id, id));
    }

    public FormContentItem FindFirstTreeViewItem(object item)
    {
        return this.FindFirstTreeViewItem<FormContentItem>();
    }
}
