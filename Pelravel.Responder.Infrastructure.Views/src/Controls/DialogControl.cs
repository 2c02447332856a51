/*
 * Plays a short zoom-and-fade on dialogs when they first appear. The control waits until it is
 * both loaded and visible, then sets IsOpen, and the IsOpen change callback starts or removes the
 * storyboard. The animation needs a template part named Root whose RenderTransform is a
 * ScaleTransform; otherwise nothing animates.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public abstract class DialogControl : HeaderedContentControl
{
    public static readonly DependencyProperty IsOpenProperty =
        DependencyProperty.Register(
            nameof(IsOpen),
            typeof(bool),
            typeof(DialogControl),
            new PropertyMetadata(false, OnIsOpenChanged));

    /// <summary>
    /// Storyboard of the last opening; null until one has run.
    /// </summary>
    private Storyboard _storyboard;

    protected DialogControl()
    {
        Loaded += OnLoaded;
        IsVisibleChanged += OnIsVisibleChanged;
    }

    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        UpdateIsOpen();
    }

    private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        UpdateIsOpen();
    }

    private void UpdateIsOpen()
    {
        // Either event may come first, so both call here; after the first success both handlers
        // are removed, so this path sets IsOpen at most once.
        if (IsVisible && IsLoaded)
        {
            Loaded -= OnLoaded;
            IsVisibleChanged -= OnIsVisibleChanged;
            IsOpen = true;
        }
    }

    /// <summary>
    /// Fires only on an actual change, so assigning the current value does nothing.
    /// </summary>
    private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is DialogControl dialog)
        {
            // assumes element is going to show if IsOpen == true
            if ((bool)e.NewValue)
                dialog.AnimateOpen();
            else
                dialog.AnimateClose();
        }
    }

    private void AnimateOpen()
    {
        // FindName returns null when the template lacks Root or has not been applied.
        if (Template?.FindName("Root", this) is not FrameworkElement container)
        {
            return;
        }

        // The property paths below go through RenderTransform.ScaleX and ScaleY, which need a
        // ScaleTransform.
        if (container.RenderTransform is not ScaleTransform)
        {
            return;
        }

        var duration = new Duration(TimeSpan.FromMilliseconds(100));
        // Opacity and both scales run from 0.8 to 1 over the same 100 ms.
        var doubleAnimationOpacity = new DoubleAnimation(0.8, 1, duration);
        var doubleAnimationScaleX = new DoubleAnimation(0.8, 1, duration);
        var doubleAnimationScaleY = new DoubleAnimation(0.8, 1, duration);

        _storyboard = new Storyboard();
        _storyboard.Children.Add(doubleAnimationOpacity);
        _storyboard.Children.Add(doubleAnimationScaleX);
        _storyboard.Children.Add(doubleAnimationScaleY);

        Storyboard.SetTarget(doubleAnimationOpacity, container);
        Storyboard.SetTargetProperty(doubleAnimationOpacity, new PropertyPath(OpacityProperty));

        Storyboard.SetTarget(doubleAnimationScaleX, container);
        Storyboard.SetTargetProperty(doubleAnimationScaleX, new PropertyPath("RenderTransform.ScaleX"));

        Storyboard.SetTarget(doubleAnimationScaleY, container);
        Storyboard.SetTargetProperty(doubleAnimationScaleY, new PropertyPath("RenderTransform.ScaleY"));

        _storyboard.Completed += StoryboardOnCompleted;
        _storyboard.Begin();
    }

    private void AnimateClose()
    {
        // Does nothing if no opening has run yet.
        _storyboard?.Remove();
    }

    private void StoryboardOnCompleted(object sender, EventArgs e)
    {
        _storyboard.Completed -= StoryboardOnCompleted;
        InvalidateVisual();
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new DialogControlAutomationPeer(this);
    }
}
