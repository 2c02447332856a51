/*
 * Shows one toast notification that slides down and fades in when first loaded, then slides up and
 * fades out before it is removed. Removal starts from a click on PART_CloseButton or from an
 * expiry DispatcherTimer, which OnApplyTemplate starts when AutoDismissPeriod is a positive number
 * of milliseconds below int.MaxValue. When the fade-out completes, CloseCommand runs with the
 * DataContext as its parameter; with no command, the nearest ToastNotificationList ancestor is
 * asked to remove the control.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ToastNotification : ContentControl
{
    /// <summary>
    /// The expiry timer is null when no auto-dismiss is pending, and it is set back to null once it
    /// fires or the toast is closed by hand.
    /// </summary>
    private DispatcherTimer? _timer;

    public static readonly DependencyProperty ToastTypeProperty = DependencyProperty.Register(
        nameof(ToastType),
        typeof(ToastNotificationType),
        typeof(ToastNotification),
        new PropertyMetadata(ToastNotificationType.Information));

    public ToastNotificationType ToastType
    {
        get => (ToastNotificationType)GetValue(ToastTypeProperty);
        set => SetValue(ToastTypeProperty, value);
    }

    public static readonly DependencyProperty AutoDismissPeriodProperty = DependencyProperty.Register(
        nameof(AutoDismissPeriod),
        typeof(int),
        typeof(ToastNotification),
        new PropertyMetadata(default(int)));

    /// <summary>
    /// This is the number of milliseconds before the toast dismisses itself; 0, negative values and
    /// int.MaxValue all mean no auto-dismiss.
    /// </summary>
    public int AutoDismissPeriod
    {
        get => (int)GetValue(AutoDismissPeriodProperty);
        set => SetValue(AutoDismissPeriodProperty, value);
    }

    public static readonly DependencyProperty CloseCommandProperty = DependencyProperty.Register(
        nameof(CloseCommand),
        typeof(ICommand),
        typeof(ToastNotification),
        new PropertyMetadata(default(ICommand)));

    public ICommand? CloseCommand
    {
        get => (ICommand)GetValue(CloseCommandProperty);
        set => SetValue(CloseCommandProperty, value);
    }

    public static readonly DependencyProperty CloseVisibleProperty = DependencyProperty.Register(
        nameof(CloseVisible),
        typeof(Visibility),
        typeof(ToastNotification),
        new PropertyMetadata(Visibility.Visible));

    public Visibility CloseVisible
    {
        get => (Visibility)GetValue(CloseVisibleProperty);
        set => SetValue(CloseVisibleProperty, value);
    }

    /// <summary>
    /// The default style key points at this type, so the control template comes from the assembly's
    /// theme dictionary.
    /// </summary>
    static ToastNotification()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ToastNotification),
            new FrameworkPropertyMetadata(typeof(ToastNotification)));
    }

    public ToastNotification()
    {
        Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // The handler is unhooked first so the entrance animation runs only once, even if the
        // control is unloaded and loaded again.
        Loaded -= OnLoaded;
        AnimateIn();
    }

    private void AnimateIn()
    {
        // The toast starts 32 units above its place at 0.6 opacity and reaches offset 0 and full
        // opacity over 0.1 s.
        TranslateTransform trans = new();
        RenderTransform = trans;
        Duration dur = new(TimeSpan.FromSeconds(0.1));
        DoubleAnimation anim1 = new(-32, 0, dur);
        DoubleAnimation anim2 = new(0.6, 1.0, dur);

        trans.BeginAnimation(TranslateTransform.YProperty, anim1);
        BeginAnimation(OpacityProperty, anim2);
    }

    private void AnimateOut()
    {
        if (RenderTransform is TranslateTransform trans)
        {
            // A z-index of -100 draws the leaving toast behind its siblings while it slides up by
            // its own ActualHeight over 0.15 s.
            Panel.SetZIndex(this, -100);
            Duration dur = new(TimeSpan.FromSeconds(0.15));
            DoubleAnimation anim1 = new(-ActualHeight, dur);
            DoubleAnimation anim2 = new(0, dur);
            // Removal waits for the opacity animation to finish; a toast that never got a
            // TranslateTransform is removed at once.
            anim2.Completed += (sender, args) => { RemoveFromList(); };
            trans.BeginAnimation(TranslateTransform.YProperty, anim1);
            BeginAnimation(OpacityProperty, anim2);
        }
        else
        {
            RemoveFromList();
        }
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        if (Template.FindName("PART_CloseButton", this) is Button closeBtn)
        {
            closeBtn.Click += CloseBtnOnClick;
        }

        // This runs on every template application; the null check in SetupExpiryTimer keeps a
        // later application from starting a second timer.
        SetupExpiryTimer();
    }

    private void CloseBtnOnClick(object sender, RoutedEventArgs e)
    {
        CleanupTimer();
        AnimateOut();
    }

    private void SetupExpiryTimer()
    {
        if (HasAutoDismiss() && _timer == null)
        {
            // For example, an AutoDismissPeriod of 5000 gives a tick after 5 s at Background
            // priority on the calling thread's dispatcher.
            _timer = new(TimeSpan.FromMilliseconds(AutoDismissPeriod), DispatcherPriority.Background, OnExpired,
                Dispatcher.CurrentDispatcher);
            _timer.Start();
        }
    }

    private void CleanupTimer()
    {
        if (_timer != null)
        {
            _timer.Stop();
            _timer = null;
        }
    }

    private void OnExpired(object? sender, EventArgs e)
    {
        // A DispatcherTimer repeats, so it is stopped and dropped before the animation; otherwise
        // a second tick would start another fade-out.
        CleanupTimer();
        AnimateOut();
    }

    private void RemoveFromList()
    {
        // CloseCommand takes precedence over the list. If CanExecute returns false for the
        // DataContext, nothing removes the toast.
        if (CloseCommand != null)
        {
            if (CloseCommand.CanExecute(DataContext))
            {
                CloseCommand.Execute(DataContext);
            }
        }
        else
        {
            ToastNotificationList? list = this.FindVisualParent<ToastNotificationList>();
            list?.RemoveToast(this);
        }
    }

    private bool HasAutoDismiss()
    {
        return AutoDismissPeriod > 0 && AutoDismissPeriod != int.MaxValue;
    }
}
