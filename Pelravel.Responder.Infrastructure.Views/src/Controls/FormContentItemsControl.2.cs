/*
 * Presents form content as a TreeView whose item containers are FormContentItem, and moves
 * keyboard focus into a chosen item when asked by one of two trackers. Setting FocusTracker or
 * IssueFocusTracker registers a callback with the new tracker. Each callback queues work on the
 * dispatcher at Background priority, finds the target container by Id or by the DataContext of the
 * issue's parent field, and then moves focus into it. Both paths share the _isFocusing flag, so a
 * request that arrives while another is still pending is dropped, not queued.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using AttachedProperties;
using MagicFocus;
using ViewModels.MvvmSupport;

public class FormContentItemsControl : TreeView
{
    /// <summary>
    /// Registers both tracker properties with change callbacks that do the registration, and points
    /// the default style key at this type so its own theme style is used.
    /// </summary>
    static FormContentItemsControl()
    {
        FocusTrackerProperty = DependencyProperty.Register(
            nameof(FocusTracker),
            typeof(IRequestFocus),
            typeof(FormContentItemsControl),
            new PropertyMetadata(null, OnFocusTrackerChanged));

        IssueFocusTrackerProperty = DependencyProperty.Register(
            nameof(IssueFocusTracker),
            typeof(IRequestIssueFocus),
            typeof(FormContentItemsControl),
            new PropertyMetadata(null, OnIssueFocusTrackerChanged));

        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(FormContentItemsControl),
            new FrameworkPropertyMetadata(typeof(FormContentItemsControl)));
    }

    private ScrollViewer _scrollViewer;
    /// <summary>
    /// Stays true from dispatch until the queued focus work has run, for id requests and issue
    /// requests alike.
    /// </summary>
    private bool         _isFocusing = false;

    public static readonly DependencyProperty FocusTrackerProperty;
    public static readonly DependencyProperty IssueFocusTrackerProperty;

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

        // Stays null if the template has no such part, and ScrollToTop then does nothing.
        _scrollViewer = Template.FindName("PART_ScrollViewer", this) as ScrollViewer;
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
        return new FormContentItem();
    }

    /// <summary>
    /// Items that are not already a FormContentItem get wrapped in a new one, so the container
    /// searches below can find every item.
    /// </summary>
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is FormContentItem;
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        // Shift+Tab is taken over here: focus moves backward from the focused element, and the key
        // is marked handled so the TreeView does not navigate on its own.
        if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift) && e.Key == Key.Tab)
        {
            if (Keyboard.FocusedElement is FrameworkElement content)
            {
                content.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            }

            e.Handled = true;
        }

        base.OnPreviewKeyDown(e);
    }

    private static void OnFocusTrackerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FormContentItemsControl control)
        {
            control.OnFocusTrackerChanged((IRequestFocus)e.NewValue);
        }
    }

    private void OnFocusTrackerChanged(IRequestFocus newTracker)
    {
        // A null tracker registers nothing.
        if (newTracker != null)
        {
            newTracker.RegisterForFocusRequest(FocusTrackerOnRequestFocus);
        }
    }

    /// <summary>
    /// Awaiting the DispatcherOperation keeps _isFocusing true until the queued lambda has
    /// finished.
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
        // Background priority lets pending layout and render work run first, so the target
        // container is more likely to exist when the search runs.
        return Dispatcher.BeginInvoke(
            DispatcherPriority.Background,
            new Action(
                () =>
                {
                    FrameworkElement content = FindContentItemById(id);
                    content?.BringIntoView();
                    TryFocusFirstNonButton(content);
                    return;
                }));
    }

    /// <summary>
    /// Keeps stepping focus forward past SvgButtons; for example, with two buttons before a text
    /// box, focus goes to button one, then button two, then the text box, where the loop stops. The
    /// loop also ends when MoveFocus returns false or nothing is focused.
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
        // Only an exact runtime type matches, so subclasses of the listed types do not count.
        return focusedElementType != null && types.Any(x => x == focusedElementType);
    }

    private bool TryFocusFirstField(FrameworkElement content)
    {
        if (content == null)
        {
            return false;
        }

        // MoveFocus returns false when focus could not move, which ends the loop in
        // TryFocusFirstNonButton.
        return content.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
    }

    private static void OnIssueFocusTrackerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FormContentItemsControl control)
        {
            control.OnIssueFocusTrackerChanged((IRequestIssueFocus)e.NewValue);
        }
    }

    private void OnIssueFocusTrackerChanged(IRequestIssueFocus newTracker)
    {
        if (newTracker != null)
        {
            newTracker.RegisterForFocusRequest(TryMagicFocus);
        }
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
        return Dispatcher.InvokeAsync(
            () =>
            {
                // A null issue does nothing, but the flag is still set and cleared.
                if (issue != null)
                {
                    FocusFieldIssue(issue);
                }

                return;
            },
            DispatcherPriority.Background);
    }

    public void FocusFieldIssue(IFocusableIssue issue)
    {
        FormContentItem content = FindContentItemByDataContext(issue.ParentField);

        // Nothing happens when no container holds the issue's parent field.
        if (content == null) return;

        content.TryMagicFocus(issue);
    }

    public void ScrollToTop()
    {
        _scrollViewer?.ScrollToTop();
    }

    public FormContentItem FindContentItemByDataContext(object item)
    {
        // Equals(object, object) treats two nulls as equal, so a null item matches a container
        // whose DataContext is null.
        return this.FindTreeViewItem<FormContentItem>(x => Equals(x.DataContext, item));
    }

    public FormContentItem FindContentItemById(string id)
    {
        // Ids are compared with string equality, so a null id matches an item whose Id is null.
        return this.FindTreeViewItem<FormContentItem>(x => Equals(x.Id, id));
    }
}
