/*
 * Implements a ListBox-based media gallery that steps through its items in a loop and manages an
 * optional info panel. Previous and next requests come from two template buttons and from the
 * MediaControlCommands key and command bindings, and all of them end in SelectRoundRobin, which
 * wraps from the last item to the first and back. AutoShowHideMedia closes the IsInfoOpen panel
 * when the control is narrower than InfoThresholdWidth and reopens it on widening, but only if it
 * was the one that closed it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Views.Commands;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.Views.Global.Media;

public class MediaViewer : System.Windows.Controls.ListBox
{
    public static readonly DependencyProperty EmptyStateTitleProperty = DependencyProperty.Register(
        nameof(EmptyStateTitle), typeof(string), typeof(MediaViewer), new PropertyMetadata(default(string)));

    public static readonly DependencyProperty EmptyStateSvgSourceProperty = DependencyProperty.Register(
        nameof(EmptyStateSvgSource), typeof(Uri), typeof(MediaViewer), new PropertyMetadata(default(Uri)));

    public static readonly DependencyProperty ViewerTemplateSelectorProperty = DependencyProperty.Register(
        nameof(ViewerTemplateSelector), typeof(DataTemplateSelector), typeof(MediaViewer),
        new PropertyMetadata(default(DataTemplateSelector)));

    public static readonly DependencyProperty IsVideoMutedProperty = DependencyProperty.Register(
        nameof(IsVideoMuted), typeof(bool), typeof(MediaViewer), new PropertyMetadata(false));

    public static readonly DependencyProperty InfoProperty =
        DependencyProperty.Register(nameof(Info), typeof(object), typeof(MediaViewer));

    public static readonly DependencyProperty InfoTemplateProperty =
        DependencyProperty.Register(nameof(InfoTemplate), typeof(DataTemplate), typeof(MediaViewer));

    /// <summary>
    /// Any change to IsInfoOpen, whether by the user or by code, runs OnIsInfoOpenChanged, which
    /// clears the auto-hidden flag.
    /// </summary>
    public static readonly DependencyProperty IsInfoOpenProperty = DependencyProperty.Register(
        nameof(IsInfoOpen), typeof(bool), typeof(MediaViewer),
        new PropertyMetadata(false, OnIsInfoOpenChanged));

    /// <summary>
    /// Width in device-independent units below which the info panel closes automatically; exactly
    /// 1000 counts as wide.
    /// </summary>
    private const int InfoThresholdWidth = 1000;

    private FrameworkElement? _infoContent;
    /// <summary>
    /// True only while the panel is closed because of the width rule, so that widening reopens it;
    /// a manual toggle clears it so the user's choice is kept.
    /// </summary>
    private bool _isInfoAutoHidden;

    public MediaViewer()
    {
        SizeChanged += OnSizeChanged;
        InitialiseBindings();
    }

    public string? EmptyStateTitle
    {
        get => (string?)GetValue(EmptyStateTitleProperty);
        set => SetValue(EmptyStateTitleProperty, value);
    }

    public Uri? EmptyStateSvgSource
    {
        get => (Uri?)GetValue(EmptyStateSvgSourceProperty);
        set => SetValue(EmptyStateSvgSourceProperty, value);
    }

    public DataTemplateSelector? ViewerTemplateSelector
    {
        get => (DataTemplateSelector?)GetValue(ViewerTemplateSelectorProperty);
        set => SetValue(ViewerTemplateSelectorProperty, value);
    }

    public bool IsVideoMuted
    {
        get => (bool)GetValue(IsVideoMutedProperty);
        set => SetValue(IsVideoMutedProperty, value);
    }

    public object? Info
    {
        get => GetValue(InfoProperty);
        set => SetValue(InfoProperty, value);
    }

    public DataTemplate? InfoTemplate
    {
        get => (DataTemplate?)GetValue(InfoTemplateProperty);
        set => SetValue(InfoTemplateProperty, value);
    }

    public bool IsInfoOpen
    {
        get => (bool)GetValue(IsInfoOpenProperty);
        set => SetValue(IsInfoOpenProperty, value);
    }

    static MediaViewer()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(MediaViewer),
            new FrameworkPropertyMetadata(typeof(MediaViewer)));
    }

    private void InitialiseBindings()
    {
        MediaControlCommands.AddPrevMediaItemInputBinding(this);
        MediaControlCommands.AddNextMediaItemInputBinding(this);

        MediaControlCommands.AddPrevMediaItemCommandBinding(this, MoveToPrevMediaItemCommand);
        MediaControlCommands.AddNextMediaItemCommandBinding(this, MoveToNextMediaItemCommand);
    }

    public override void OnApplyTemplate()
    {
        // Left null when the template has no PART_InfoContent, and then AutoShowHideMedia never
        // changes IsInfoOpen.
        _infoContent = Template.FindName("PART_InfoContent", this) as FrameworkElement;

        if (Template.FindName("PART_PrevBtn", this) is ButtonBase prevBtn)
        {
            prevBtn.Click += PrevBtnOnClick;
        }

        if (Template.FindName("PART_NextBtn", this) is ButtonBase nextBtn)
        {
            nextBtn.Click += NextBtnOnClick;
        }

        // If the info content is not loaded yet, this call returns early and the next SizeChanged
        // applies the width rule.
        AutoShowHideMedia();
    }

    private void PrevBtnOnClick(object sender, RoutedEventArgs e)
    {
        MoveToPrevMediaItem();
    }

    private void NextBtnOnClick(object sender, RoutedEventArgs e)
    {
        MoveToNextMediaItem();
    }

    private void MoveToPrevMediaItemCommand(object sender, ExecutedRoutedEventArgs e)
    {
        MoveToPrevMediaItem();
    }

    private void MoveToNextMediaItemCommand(object sender, ExecutedRoutedEventArgs e)
    {
        MoveToNextMediaItem();
    }

    private void MoveToPrevMediaItem()
    {
        SelectRoundRobin(ListMoveDirection.Backward);
    }

    private void MoveToNextMediaItem()
    {
        SelectRoundRobin(ListMoveDirection.Forward);
    }

    /// <summary>
    /// Starts from index 0 when nothing is selected, and also when IndexFromContainer reports -1.
    /// Example with 3 items: from index 2 a step of +1 gives 3 % 3 = 0, and from index 0 a step of
    /// -1 gives -1, because the C# remainder keeps the sign, so it becomes the last index, 2.
    /// </summary>
    private void SelectRoundRobin(ListMoveDirection direction)
    {
        if (Items.Count == 0)
        {
            return;
        }

        var currentIndex = 0;

        if (SelectedItem is not null)
        {
            var container = ItemContainerGenerator.ContainerFromItem(SelectedItem);
            int selectedIndex = container is null ? -1 : ItemContainerGenerator.IndexFromContainer(container);
            currentIndex = Math.Max(0, selectedIndex);
        }

        int newIndex = (currentIndex + (int)direction) % Items.Count;

        if (newIndex < 0)
        {
            newIndex = Items.Count - 1;
        }

        // A generated container is selected and scrolled into view; otherwise only SelectedIndex
        // is set, without scrolling.
        if (ItemContainerGenerator.ContainerFromIndex(newIndex) is ListBoxItem item)
        {
            item.IsSelected = true;
            item.BringIntoView();
        }
        else
        {
            SelectedIndex = newIndex;
        }
    }

    private static void OnIsInfoOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is MediaViewer viewer)
        {
            viewer._isInfoAutoHidden = false;
        }
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        AutoShowHideMedia();
    }

    /// <summary>
    /// Example: at width 900 with the panel open, it is closed and flagged; resized to 1200, it
    /// reopens and the flag clears; if the user then closes it at 1200, the flag stays false and it
    /// stays closed.
    /// </summary>
    private void AutoShowHideMedia()
    {
        if (_infoContent is not { IsLoaded: true })
        {
            return;
        }

        if (ActualWidth < InfoThresholdWidth && IsInfoOpen)
        {
            // IsInfoOpen is set before the flag because its change callback resets
            // _isInfoAutoHidden; the reverse order would lose the flag.
            IsInfoOpen = false;
            _isInfoAutoHidden = true;
        }

        if (ActualWidth >= InfoThresholdWidth && _isInfoAutoHidden)
        {
            IsInfoOpen = true;
            _isInfoAutoHidden = false;
        }
    }
}
