/*
 * Base window that exposes dependency properties for a template keyed to this type to bind to,
 * runs the standard system window commands, and adjusts its border when maximized. The static
 * constructor registers the properties and points the default style key at this type. The instance
 * constructor wires up the four system commands and a size handler. OnApplyTemplate records the
 * current border thickness; each later state change applies a fixed border of 7 while maximized
 * and restores the recorded value otherwise. When the height shrinks, the focused element is
 * brought back into view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class ResponderWindow : Window
    {
        /// <summary>
        /// These are assigned in the static constructor instead of at declaration, so all of them
        /// are set before the default style key override that ends it.
        /// </summary>
        public static readonly DependencyProperty ShowMinButtonProperty;
        public static readonly DependencyProperty ShowMaxRestoreButtonProperty;
        public static readonly DependencyProperty MenuProperty;
        public static readonly DependencyProperty MenuTemplateProperty;
        public static readonly DependencyProperty HeaderBackgroundProperty;
        public static readonly DependencyProperty IconSvgSourceProperty;
        public static readonly DependencyProperty ContentScaleProperty;
        public static readonly DependencyProperty IsLiveProperty;
        public static readonly DependencyProperty WindowTitleProperty;
        public static readonly DependencyProperty SyncChildrenPositionsEnabledProperty;

        /// <summary>
        /// Null until OnApplyTemplate runs. While it is null, UpdateBorderThickness leaves
        /// BorderThickness untouched.
        /// </summary>
        private Thickness? _desiredBorderThickness;
        
        public ResponderWindow()
        {
            // Close has no CanExecute handler, so the binding reports it as always executable.
            CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, OnCloseWindow));
            // Maximize and Restore share the stricter resize check. Minimize uses its own, looser
            // check.
            CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, OnMaximizeWindow, OnCanResizeWindow));
            CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, OnMinimizeWindow, OnCanMinimizeWindow));
            CommandBindings.Add(new CommandBinding(SystemCommands.RestoreWindowCommand, OnRestoreWindow, OnCanResizeWindow));
            SizeChanged += OnSizeChanged;
        }

        static ResponderWindow()
        {
            // Plain metadata with no change callbacks or layout flags, so these values reach the
            // screen only through whatever binds to them.
            ShowMinButtonProperty = DependencyProperty.Register(
                nameof(ShowMinButton), 
                typeof(bool), 
                typeof(ResponderWindow), 
                new PropertyMetadata(true));

            ShowMaxRestoreButtonProperty = DependencyProperty.Register(
                nameof(ShowMaxRestoreButton), 
                typeof(bool), 
                typeof(ResponderWindow), 
                new PropertyMetadata(true));

            MenuProperty = DependencyProperty.Register(
                nameof(Menu), 
                typeof(object), 
                typeof(ResponderWindow), 
                new PropertyMetadata(null));

            MenuTemplateProperty = DependencyProperty.Register(
                nameof(MenuTemplate), 
                typeof(DataTemplate), 
                typeof(ResponderWindow), 
                new PropertyMetadata(null));

            HeaderBackgroundProperty = DependencyProperty.Register(
                nameof(HeaderBackground), 
                typeof(Brush),
                typeof(ResponderWindow), 
                new PropertyMetadata(null));

            IconSvgSourceProperty = DependencyProperty.Register(
                nameof(IconSvgSource), 
                typeof(Uri), 
                typeof(ResponderWindow), 
                new PropertyMetadata(null));

            // The default must be a double literal, because a default whose type does not match
            // the property type makes registration throw.
            ContentScaleProperty = DependencyProperty.Register(
                nameof(ContentScale), 
                typeof(double), 
                typeof(ResponderWindow), 
                new PropertyMetadata(1d));

            IsLiveProperty = DependencyProperty.Register(
                nameof(IsLive), 
                typeof(bool), 
                typeof(ResponderWindow), 
                new PropertyMetadata(true));

            WindowTitleProperty = DependencyProperty.Register(
                nameof(WindowTitle),                 
                typeof(object), 
                typeof(ResponderWindow), 
                new PropertyMetadata(null));

            SyncChildrenPositionsEnabledProperty = DependencyProperty.Register(
                nameof(SyncChildrenPositionsEnabled), 
                typeof(bool), 
                typeof(ResponderWindow), 
                new PropertyMetadata(true));

            // Makes the window use a style keyed by ResponderWindow instead of the one for Window,
            // so a template that binds these properties gets applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponderWindow), new FrameworkPropertyMetadata(typeof(ResponderWindow)));
        }

        public bool ShowMinButton
        {
            get => (bool)GetValue(ShowMinButtonProperty);
            set => SetValue(ShowMinButtonProperty, value);
        }

        public bool ShowMaxRestoreButton
        {
            get => (bool)GetValue(ShowMaxRestoreButtonProperty);
            set => SetValue(ShowMaxRestoreButtonProperty, value);
        }

        public object Menu
        {
            get => GetValue(MenuProperty);
            set => SetValue(MenuProperty, value);
        }

        public DataTemplate MenuTemplate
        {
            get => (DataTemplate)GetValue(MenuTemplateProperty);
            set => SetValue(MenuTemplateProperty, value);
        }

        public Brush HeaderBackground
        {
            get => (Brush)GetValue(HeaderBackgroundProperty);
            set => SetValue(HeaderBackgroundProperty, value);
        }

        public Uri IconSvgSource
        {
            get => (Uri)GetValue(IconSvgSourceProperty);
            set => SetValue(IconSvgSourceProperty, value);
        }

        public double ContentScale
        {
            get => (double)GetValue(ContentScaleProperty);
            set => SetValue(ContentScaleProperty, value);
        }

        public bool IsLive
        {
            get => (bool)GetValue(IsLiveProperty);
            set => SetValue(IsLiveProperty, value);
        }

        public object WindowTitle
        {
            get => GetValue(WindowTitleProperty);
            set => SetValue(WindowTitleProperty, value);
        }

        public bool SyncChildrenPositionsEnabled
        {
            get => (bool)GetValue(SyncChildrenPositionsEnabledProperty);
            set => SetValue(SyncChildrenPositionsEnabledProperty, value);
        }

        public override void OnApplyTemplate()
        {
            // Whatever thickness is in effect when the template is applied, whether from the style
            // or a local value, becomes the value restored after leaving the maximized state.
            _desiredBorderThickness = BorderThickness;
            // Applied right away, so a window that starts maximized gets the adjusted border.
            UpdateBorderThickness();
        }

        protected override void OnManipulationBoundaryFeedback(ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled suppresses the default feedback in which touch panning
            // past a content edge moves the whole window.
            e.Handled = true;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only a focused FrameworkElement is handled. Other focus targets, or no focus at all,
            // are ignored. Width changes alone do nothing.
            if (Keyboard.FocusedElement is FrameworkElement element)
            {
                if (e.PreviousSize.Height > e.NewSize.Height)
                {
                    // If the screen resolution changes such that the window height
                    // shrinks, ensure the focused element is still in view.
                    element.BringIntoView();
                }
            }
        }

        private void OnCanMinimizeWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            // Minimize is allowed in every resize mode except NoResize, so CanMinimize permits it
            // while Maximize and Restore stay disabled.
            e.CanExecute = ResizeMode != ResizeMode.NoResize;
        }

        private void OnCanResizeWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only the two resizable modes enable Maximize and Restore.
            e.CanExecute = ResizeMode == ResizeMode.CanResize || ResizeMode == ResizeMode.CanResizeWithGrip;
        }

        private void OnCloseWindow(object sender, ExecutedRoutedEventArgs e)
        {
            // Each Executed handler hands off to the matching SystemCommands helper on this
            // window.
            SystemCommands.CloseWindow(this);
        }

        private void OnMaximizeWindow(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow(this);
        }

        private void OnMinimizeWindow(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }

        private void OnRestoreWindow(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(this);
        }

        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);

            // The base call raises StateChanged first, so its subscribers see the border from
            // before this update.
            UpdateBorderThickness();
        }

        private void UpdateBorderThickness()
        {
            if (_desiredBorderThickness.HasValue)
            {
                // For example, a recorded border of 1 becomes 7 on each side while maximized and
                // returns to 1 after restoring or minimizing.
                BorderThickness = WindowState == WindowState.Maximized ? new Thickness(7) : _desiredBorderThickness.Value;
            }
        }
    }
}
