/*
 * Plays a "Complete" or "Incomplete" visual state from IsComplete and tells the view model when
 * the templated content has been hidden. OnApplyTemplate hooks the PART_Content presenter's
 * visibility changes and sets the starting state, and later IsComplete changes animate between the
 * states. When that presenter stops being visible, a DataContext that implements IAnimateComplete
 * gets AnimationComplete().
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class AnimateCompleteControl : ContentControl
    {
        /// <summary>
        /// Presenter found in the template, held so its IsVisibleChanged handler can be detached
        /// when the template is applied again.
        /// </summary>
        private ContentPresenter _content;

        public static readonly DependencyProperty IsCompleteProperty =
            DependencyProperty.Register(
                "IsComplete",
                typeof(bool),
                typeof(AnimateCompleteControl),
                new PropertyMetadata(true, OnIsCompleteChanged));

        public bool IsComplete
        {
            get { return (bool) GetValue(IsCompleteProperty); }
            set { SetValue(IsCompleteProperty, value); }
        }

        static AnimateCompleteControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof (AnimateCompleteControl),
                new FrameworkPropertyMetadata(typeof (AnimateCompleteControl)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            HookContent(Template.FindName("PART_Content", this) as ContentPresenter);
            // The starting state is set without transitions, so a freshly templated control shows
            // its current state at once instead of animating into it.
            UpdateCompleteState(false);
        }

        private void HookContent(ContentPresenter contentControl)
        {
            // Returning early when the same presenter comes back keeps the handler from being
            // attached twice, which would call AnimationComplete twice per hide.
            if (Equals(_content, contentControl)) return;
            if (_content != null)
            {
                _content.IsVisibleChanged -= ContentOnIsVisibleChanged;
            }
            _content = contentControl;
            if (_content != null)
            {
                _content.IsVisibleChanged += ContentOnIsVisibleChanged;
            }
        }

        private void ContentOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateAnimateComplete();
        }

        private void UpdateAnimateComplete()
        {
            // IsVisibleChanged fires both ways, and only the change to not visible counts as
            // finished; a DataContext that is not IAnimateComplete is ignored.
            if (_content != null && !_content.IsVisible)
            {
                var viewModel = DataContext as IAnimateComplete;
                if(viewModel != null)
                {
                    viewModel.AnimationComplete();
                }
            }
        }

        private static void OnIsCompleteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var animateCompleteControl = d as AnimateCompleteControl;
            if(animateCompleteControl != null)
            {
                animateCompleteControl.UpdateCompleteState();
            }
        }
        private void UpdateCompleteState(bool useTransitions = true)
        {
            VisualStateManager.GoToState(this, IsComplete ? "Complete" : "Incomplete", useTransitions);
        }

    }
}
