/*
 * A notice control that slides down into place when loaded and slides up and fades out when its
 * close button is clicked or its auto-dismiss timer expires. Once the fade ends it removes itself,
 * through CloseCommand with its DataContext when one is set, or else by asking the enclosing
 * ToastNotificationList to drop its item. The close button is found as PART_CloseButton in the
 * template, and the expiry timer is started in OnApplyTemplate, so the countdown begins when the
 * template is applied. A custom automation peer lets a narrator read the notice.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ToastNotification : ContentControl
{
    /// <summary>
    /// Null when no auto-dismiss is pending; created once in SetupExpiryTimer and cleared when it
    /// expires.
    /// </summary>
    private DispatcherTimer _timer;

    public static readonly DependencyProperty ToastTypeProperty = DependencyProperty.Register("ToastType",
        typeof(ToastNotificationType), typeof(ToastNotification),
        new PropertyMetadata(ToastNotificationType.Info));

    /// <summary>
    /// Milliseconds; zero (the default), negative values and int.MaxValue all leave the toast open
    /// until it is closed.
    /// </summary>
    public static readonly DependencyProperty AutoDismissPeriodProperty = DependencyProperty.Register(
        "AutoDismissPeriod", typeof(int), typeof(ToastNotification), new PropertyMetadata(0));

    public static readonly DependencyProperty CloseCommandProperty = DependencyProperty.Register("CloseCommand",
        typeof(ICommand), typeof(ToastNotification), new PropertyMetadata(null));

    public static readonly DependencyProperty CloseVisibleProperty = DependencyProperty.Register("CloseVisible",
        typeof(Visibility), typeof(ToastNotification), new PropertyMetadata(Visibility.Visible));

    /// <summary>
    /// Gets or sets the toast notification type.
    /// </summary>
    /// <value>
    /// The type of the toast.
    /// </value>
    public ToastNotificationType ToastType
    {
        get => (ToastNotificationType)GetValue(ToastTypeProperty);
        set => SetValue(ToastTypeProperty, value);
    }

    /// <summary>
    /// Gets or sets the automatic dismiss period time in milliseconds.
    /// </summary>
    public int AutoDismissPeriod
    {
        get => (int)GetValue(AutoDismissPeriodProperty);
        set => SetValue(AutoDismissPeriodProperty, value);
    }

    /// <summary>
    /// Gets or sets the command called when a notification is closed.
    /// This will typically remove the toast notification from the notification list.
    /// </summary>
    /// <value>
    /// The close command.
    /// </value>
    public ICommand CloseCommand
    {
        get => (ICommand)GetValue(CloseCommandProperty);
        set => SetValue(CloseCommandProperty, value);
    }

    /// <summary>
    /// Gets or sets the close visible.
    /// </summary>
    /// <value>
    /// The close visible.
    /// </value>
    public Visibility CloseVisible
    {
        get => (Visibility)GetValue(CloseVisibleProperty);
        set => SetValue(CloseVisibleProperty, value);
    }

    static ToastNotification()
    {
        // This OverrideMetadata call tells the system that this element wants to provide a style
        // that is different than its base class.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ToastNotification),
            new FrameworkPropertyMetadata(typeof(ToastNotification)));
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ToastNotification" /> class.
    /// </summary>
    public ToastNotification()
    {
        Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Cleanup events
        Loaded -= OnLoaded;

        AnimateIn();
    }

    private void AnimateIn()
    {
        // A fresh TranslateTransform replaces any RenderTransform set by the style, and AnimateOut
        // looks for exactly this type to run the exit.
        var transform = new TranslateTransform();
        RenderTransform = transform;

        // The toast starts 32 units above its place at 0.6 opacity and settles at 0 and full
        // opacity over 0.1 s.
        var duration = new Duration(TimeSpan.FromSeconds(0.1));

        // Animate the Y position
        var animationDown = new DoubleAnimation(-32, 0, duration);

        // Animate the opacity
        var animationOpacity = new DoubleAnimation(0.6, 1, duration);

        transform.BeginAnimation(TranslateTransform.YProperty, animationDown);
        BeginAnimation(OpacityProperty, animationOpacity);
    }

    private void AnimateOut()
    {
        // Without the TranslateTransform from AnimateIn, the toast is removed at once with no exit
        // animation.
        if (RenderTransform is TranslateTransform transform)
        {
            // Move to a lower Z index to prevent disabled close button from receiving events in newest toast
            Panel.SetZIndex(this, -100);

            // The slide moves up by the toast's own height from wherever it is, over 0.15 s,
            // alongside a fade to zero from the current opacity.
            var duration = new Duration(TimeSpan.FromSeconds(0.15));

            // Animate the Y position
            var animationUp = new DoubleAnimation(-ActualHeight, duration);

            // Animate the opacity
            var animationOpacity = new DoubleAnimation(0, duration);
            // Only the fade's completion triggers removal, so the item stays in the list until the
            // exit has played.
            animationOpacity.Completed += (sender, args) => RemoveFromList();

            transform.BeginAnimation(TranslateTransform.YProperty, animationUp);
            BeginAnimation(OpacityProperty, animationOpacity);
        }
        else
        {
            RemoveFromList();
        }
    }

    /// <inheritdoc />
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // A template without PART_CloseButton still works; the toast then closes only when its
        // timer expires or its item is removed elsewhere.
        if (Template.FindName("PART_CloseButton", this) is Button closeBtn)
        {
            closeBtn.Click += CloseBtnOnClick;
        }

        // The null check in SetupExpiryTimer keeps a reapplied template from starting a second
        // timer.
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
            // Ticks at Background priority, so layout and input run first; e.g. an
            // AutoDismissPeriod of 5000 fires after about five seconds.
            _timer = new DispatcherTimer(TimeSpan.FromMilliseconds(AutoDismissPeriod), DispatcherPriority.Background,
                OnExpired, Dispatcher.CurrentDispatcher);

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

    private void OnExpired(object sender, EventArgs e)
    {
        // The timer is stopped and dropped before the exit so it cannot fire again while the
        // animation runs.
        CleanupTimer();
        AnimateOut();
    }

    private void RemoveFromList()
    {
        // The command gets the DataContext and decides how the item is removed; if CanExecute
        // returns false nothing is removed. Without a command, the nearest ToastNotificationList
        // ancestor removes the item, and if there is none nothing happens.
        if (CloseCommand != null)
        {
            if (CloseCommand.CanExecute(DataContext))
            {
                CloseCommand.Execute(DataContext);
            }
        }
        else
        {
            // ReSharper disable once ReplaceWithSingleConstantArgument.3
            // ReSharper disable once ReplaceWithSingleConstantArgument.2
            UIHelper.FindVisualParent<ToastNotificationList>(this, null)?.RemoveToast(this);
        }
    }

    private bool HasAutoDismiss()
    {
        // Both zero and int.MaxValue count as no auto-dismiss.
        return AutoDismissPeriod > 0 && AutoDismissPeriod < int.MaxValue;
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new ToastNotificationAutomationPeer(this);
    }
}
