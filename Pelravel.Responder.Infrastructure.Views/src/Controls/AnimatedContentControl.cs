/*
 * Slides its content in and out from one edge and raises a bubbling IsShownChanged event whenever
 * IsShown changes. The template's PART_Content presenter gets a TranslateTransform, and ShowHide
 * animates that transform's X or Y between zero and one full control width or height, offset on
 * the side named by AnimateInDirection. Applying the template, resizing and loading all call
 * ShowHide without transitions, so the offset is recomputed from the current RenderSize. IsShown
 * changes after loading animate over AnimateDuration, and hidden content is collapsed once its
 * hide animation ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class AnimatedContentControl : ContentControl
    {
        private ContentPresenter _content;
        /// <summary>
        /// Created only when PART_Content exists, so a non-null transform also means the presenter
        /// was found; ShowHide does nothing without it.
        /// </summary>
        private TranslateTransform _transform;

        public static readonly RoutedEvent IsShownChangedEvent =
            EventManager.RegisterRoutedEvent("IsShownChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AnimatedContentControl));

        public static readonly DependencyProperty IsShownProperty =
            DependencyProperty.Register(
                "IsShown",
                typeof (bool),
                typeof (AnimatedContentControl),
                new PropertyMetadata(true, OnIsShownChanged));

        public static readonly DependencyProperty AnimateInDirectionProperty =
            DependencyProperty.Register(
                "AnimateInDirection",
                typeof(AnimationDirection),
                typeof (AnimatedContentControl),
                new PropertyMetadata(AnimationDirection.Right));

        public static readonly DependencyProperty AnimateDurationProperty =
            DependencyProperty.Register(
                "AnimateDuration",
                typeof(TimeSpan),
                typeof(AnimatedContentControl),
                new PropertyMetadata(TimeSpan.FromMilliseconds(100)));

        private ActionCommand _toggleIsShownCommand;
        public event RoutedEventHandler IsShownChanged
        {
            add { AddHandler(IsShownChangedEvent, value); }
            remove { RemoveHandler(IsShownChangedEvent, value); }
        }

        public bool IsShown
        {
            get { return (bool) GetValue(IsShownProperty); }
            set { SetValue(IsShownProperty, value); }
        }

        public AnimationDirection AnimateInDirection
        {
            get { return (AnimationDirection) GetValue(AnimateInDirectionProperty); }
            set { SetValue(AnimateInDirectionProperty, value); }
        }

        public TimeSpan AnimateDuration
        {
            get { return (TimeSpan) GetValue(AnimateDurationProperty); }
            set { SetValue(AnimateDurationProperty, value); }
        }

        /// <summary>
        /// Created on first use and then reused, so bindings always get the same command instance.
        /// </summary>
        public ActionCommand ToggleIsShownCommand => _toggleIsShownCommand ?? (_toggleIsShownCommand = new ActionCommand(ToggleIsShown));

        static AnimatedContentControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof (AnimatedContentControl),
                new FrameworkPropertyMetadata(typeof (AnimatedContentControl)));
        }

        public AnimatedContentControl()
        {
            Loaded += OnLoaded;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _content = Template.FindName("PART_Content", this) as ContentPresenter;
            SetupContent();
            // Snaps to the position for the current IsShown without animating, because the new
            // transform starts at zero offset.
            ShowHide(false);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The hidden offset equals the control's width or height, so it has to be recomputed,
            // without animating, each time the size changes.
            ShowHide(false);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ShowHide(false);
        }

        private void SetupContent()
        {
            if (_content != null)
            {
                _transform = new TranslateTransform();
                _content.RenderTransform = _transform;
            }
        }

        private static void OnIsShownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var animatedContentControl = d as AnimatedContentControl;
            if(animatedContentControl != null)
            {
                // Before the control is loaded the change is applied instantly; the event is
                // raised after the animation has started.
                animatedContentControl.ShowHide(animatedContentControl.IsLoaded);
                animatedContentControl.RaiseIsShownChanged();
            }
        }

        private void ShowHide(bool useTransitions = true)
        {
            if (_transform != null)
            {
                // A zero duration makes the animation jump straight to its end value.
                TimeSpan duration = useTransitions ? AnimateDuration : TimeSpan.Zero;
                var isShown = IsShown;

                double fromValue;
                DependencyProperty dependencyProperty;
                var width = RenderSize.Width;
                var height = RenderSize.Height;
                // fromValue is the off-screen offset on the side the content comes in from. Up
                // places it one height below, Down one height above, Left one width to the right
                // and Right one width to the left; any other enum value throws.
                switch (AnimateInDirection)
                {
                    case AnimationDirection.Up:
                        fromValue = height;
                        dependencyProperty = TranslateTransform.YProperty;
                        break;
                    case AnimationDirection.Down:
                        fromValue = -height;
                        dependencyProperty = TranslateTransform.YProperty;
                        break;
                    case AnimationDirection.Left:
                        fromValue = width;
                        dependencyProperty = TranslateTransform.XProperty;
                        break;
                    case AnimationDirection.Right:
                        fromValue = -width;
                        dependencyProperty = TranslateTransform.XProperty;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // Showing starts halfway out and hiding from where the content is. With Right and
                // a width of 200, fromValue is -200: showing runs X from -100 to 0, and hiding runs
                // it from its current value to -200.
                var animation = new DoubleAnimation
                {
                    To = isShown ? 0 : fromValue,
                    From = isShown ? fromValue * .5 : null,
                    Duration = new Duration(duration)
                };

                if (isShown)
                {
                    // Content must be visible before it slides in; it is collapsed only after a
                    // hide has ended.
                    _content.Visibility = Visibility.Visible;
                }
                
                animation.Completed += (_,__) =>
                {
                    // IsShown is read again when the animation finishes, so if it was set back to
                    // true in the meantime the content stays visible.
                    if (!IsShown)
                    {
                        _content.Visibility = Visibility.Collapsed;
                    }
                };

                // Starting a new animation on the same property replaces any one still running, so
                // quick toggles do not stack.
                _transform.BeginAnimation(dependencyProperty, animation);
            }
        }

        private void RaiseIsShownChanged()
        {
            var eventArgs = new RoutedEventArgs(IsShownChangedEvent);
            RaiseEvent(eventArgs);
        }
        
        public void ToggleIsShown()
        {
            // Goes through the IsShown setter, so a toggle animates and raises IsShownChanged like
            // any other change.
            IsShown = !IsShown;
        }
    }
}
