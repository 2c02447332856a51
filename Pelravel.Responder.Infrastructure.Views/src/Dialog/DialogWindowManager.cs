/*
 * Disables the main content while dialogs are open, collapses it for public-facing dialogs, moves
 * focus to the newest dialog and closes the open flyout. It subscribes to the bound dialog
 * region's open and close events and moves the subscription whenever the region property changes.
 * Each event closes the default flyout, recomputes the main content's enabled state and
 * visibility, then focuses the last item of the PART_Dialogs items control or, if there is none,
 * the main window. A mouse press anywhere in the main window also asks the flyout to close based
 * on a hit test.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Dialog
{
    public class DialogWindowManager : Control
    {
        public static readonly DependencyProperty DialogRegionProperty = DependencyProperty.Register(
                                               nameof(DialogRegion),
                                               typeof(IDialogRegion),
                                               typeof(DialogWindowManager),
                                               new PropertyMetadata(null, OnDialogRegionChanged));
        public IDialogRegion DialogRegion
        {
            get => (IDialogRegion) GetValue(DialogRegionProperty);
            set => SetValue(DialogRegionProperty, value);
        }

        public static readonly DependencyProperty ToastsProperty = DependencyProperty.Register(
            nameof(Toasts),
            typeof(IToastNotificationViewModel),
            typeof(DialogWindowManager),
            new PropertyMetadata(null));
        public IToastNotificationViewModel Toasts
        {
            get => (IToastNotificationViewModel) GetValue(ToastsProperty);
            set => SetValue(ToastsProperty, value);
        }

        public static readonly DependencyProperty MainContentProperty = DependencyProperty.Register(
            nameof(MainContent),
            typeof(ContentControl),
            typeof(DialogWindowManager),
            new PropertyMetadata(null));
        public ContentControl MainContent
        {
            get => (ContentControl) GetValue(MainContentProperty);
            set => SetValue(MainContentProperty, value);
        }

        private readonly Window _mainWindow;
        private ItemsControl _dialogControl;

        public DialogWindowManager()
        {
            // Captured once at construction, so the manager works with whichever window is main at
            // that moment; with none, no mouse hook is added and the focus fallback does nothing.
            _mainWindow = Application.Current?.MainWindow;

            Focusable = false;
            IsTabStop = false;

            if (_mainWindow != null)
            {
                _mainWindow.PreviewMouseDown += MainWindowOnPreviewMouseDown;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If the part is missing or is not an ItemsControl, _dialogControl stays null and
            // FocusLast only ever focuses the main window.
            _dialogControl = Template.FindName("PART_Dialogs", this) as ItemsControl;

            UpdateDialogStates();
        }
        
        private static void OnDialogRegionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DialogWindowManager control)
            {
                control.OnDialogsChanged((IDialogRegion) e.OldValue, (IDialogRegion) e.NewValue);
            }
        }

        private void OnDialogsChanged(IDialogRegion oldDialogs, IDialogRegion newDialogs)
        {
            // Unsubscribing from the old region stops a replaced region from still driving this
            // control.
            if (oldDialogs != null)
            {
                oldDialogs.DialogOpened -= DialogsOnCollectionChanged;
                oldDialogs.DialogClosed -= DialogsOnCollectionChanged;
            }

            if (newDialogs != null)
            {
                newDialogs.DialogOpened += DialogsOnCollectionChanged;
                newDialogs.DialogClosed += DialogsOnCollectionChanged;
            }

            // Applies the new region's state at once, since no event fires for dialogs that were
            // already open.
            UpdateDialogStates();
        }

        /// <summary>
        /// The dialog argument is ignored; every open or close runs the same full refresh.
        /// </summary>
        private void DialogsOnCollectionChanged(object sender, IDialog dialog)
        {
            CloseFlyouts();
            UpdateDialogStates();
            FocusLast();
        }
        
        private void UpdateDialogStates()
        {
            // Does nothing until both MainContent and DialogRegion are set.
            if (MainContent != null && DialogRegion != null)
            {
                // Any dialog disables the main content, but only a public-facing one collapses it;
                // for example, one ordinary dialog leaves it visible but disabled.
                MainContent.IsEnabled = !DialogRegion.HasDialogs;
                MainContent.Visibility = DialogRegion.OpenDialogs.Any(d => d.IsPublicFacing)
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }
        }

        private void FocusLast()
        {
            var items = _dialogControl?.Items;
            if (items != null && items.Count > 0)
            {
                var index = _dialogControl.Items.Count - 1;
                // The container for the newest item may not be generated yet right after it is
                // added; in that case no focus is set at all.
                if (_dialogControl.ItemContainerGenerator.ContainerFromIndex(index) is not FrameworkElement dialogItem)
                {
                    return;
                }

                dialogItem.SetMainFocusElement();
            }
            else if (_mainWindow != null)
            {
                _mainWindow.SetMainFocusElement();
            }
        }

        private void CloseFlyouts()
        {
            FlyoutPanel.Default?.Close();
        }

        private void MainWindowOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            FlyoutPanel.Default?.CloseWithHitTest(e);
        }
    }
}
