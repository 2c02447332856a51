/*
 * Gives custom controls button-like command behaviour, with the control calling these handlers
 * from its own input overrides. A left press captures the mouse and marks the control pressed.
 * Mouse moves keep the pressed state in line with whether the pointer is inside the bounds, and
 * release clicks only if the control is still pressed. Space presses and its release clicks, while
 * Return clicks at once. A click releases capture and runs the command with its parameter, falling
 * back to the DataContext. The pressed flag is mirrored into the Pressed and UnPressed visual
 * states, and controls without a Command leave events unhandled.
 */
namespace Pelravel.Responder.Infrastructure.Views.Helpers
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    public static class CommandHelper
    {
        public static void HandleMouseLeftButtonDown(this ICommandSourceControl control, MouseButtonEventArgs e)
        {
            if (control.Command == null)
            {
                return;
            }

            e.Handled = true;
            control.Focus();

            if (e.ButtonState == MouseButtonState.Pressed)
            {
                // Capture keeps mouse-up and move events coming when the pointer leaves the
                // control; if capture fails, the control isn't marked pressed.
                control.CaptureMouse();

                if (control.IsMouseCaptured)
                {
                    if (e.ButtonState == MouseButtonState.Pressed)
                    {
                        control.SetIsPressed(true);
                    }
                    else
                    {
                        control.ReleaseMouseCapture();
                    }
                }
            }
        }

        public static void HandleMouseLeftButtonUp(this ICommandSourceControl control, MouseButtonEventArgs e)
        {
            if (control.Command == null)
            {
                return;
            }

            e.Handled = true;
            // Releasing capture can raise LostMouseCapture, whose handler here clears IsPressed,
            // so the state is read first.
            var isPressed = control.IsPressed;
            control.ReleaseMouseCapture();

            // A release after dragging outside the bounds finds IsPressed already cleared by
            // UpdateIsPressed, so no click runs.
            if (isPressed)
            {
                control.OnClick();
            }
        }

        public static void HandleLostMouseCapture(this ICommandSourceControl control, MouseEventArgs e)
        {
            if (control.Command == null)
            {
                return;
            }

            // Only the control's own capture loss counts, not one reported from an element inside
            // it.
            if (Equals(e.OriginalSource, control))
            {
                if (control.IsKeyboardFocused && !control.IsInMainFocusScope())
                {
                    Keyboard.Focus(null);
                }

                control.SetIsPressed(false);
            }
        }

        public static void HandleMouseMove(this ICommandSourceControl control, MouseEventArgs e)
        {
            if (control.Command == null)
            {
                return;
            }

            if (control.IsMouseCaptured && Mouse.PrimaryDevice.LeftButton == MouseButtonState.Pressed)
            {
                control.UpdateIsPressed();
                e.Handled = true;
            }
        }

        public static void HandleKeyDown(this ICommandSourceControl control, KeyEventArgs e)
        {
            if (control.Command == null)
            {
                return;
            }

            // Space pressed on the control itself starts a press that HandleKeyUp completes; any
            // other key, or Space from a child, cancels a pending press.
            if (e.Key == Key.Space && !KeyboardHelper.IsSystemMenuModifierToggled() && Equals(e.OriginalSource, control))
            {
                control.SetIsPressed(true);
                control.CaptureMouse();
                e.Handled = true;
            }
            else if (e.Key == Key.Return && Equals(e.OriginalSource, control))
            {
                control.OnClick();
                e.Handled = true;
            }
            else
            {
                control.SetIsPressed(false);
                control.ReleaseMouseCapture();
            }
        }

        public static void HandleKeyUp(this ICommandSourceControl control, KeyEventArgs e)
        {
            if (control.Command == null)
            {
                return;
            }

            if (e.Key == Key.Space && !KeyboardHelper.IsSystemMenuModifierToggled() && control.IsPressed)
            {
                control.OnClick();
                e.Handled = true;
            }
        }

        public static void HandleRenderSizeChanged(this ICommandSourceControl control, SizeChangedInfo e)
        {
            // A resize during a mouse press re-checks the bounds, since the pointer may now lie
            // outside; unlike the other handlers, this runs even without a Command.
            if (control.IsMouseCaptured && Mouse.PrimaryDevice.LeftButton == MouseButtonState.Pressed)
            {
                control.UpdateIsPressed();
            }
        }

        public static void OnClick(this ICommandSourceControl control)
        {
            control.ReleaseMouseCapture();
            control.ExecuteCommandSource();
        }

        public static void ExecuteCommandSource(this ICommandSource commandSource)
        {
            if (commandSource.Command != null)
            {
                var command = commandSource.Command;
                var commandParameter = commandSource.GetCommandParameter();

                // CanExecute gets the same parameter that Execute will receive, so a command that
                // refuses it is skipped silently.
                if (command.CanExecute(commandParameter))
                {
                    command.Execute(commandParameter);
                }
            }
        }

        private static object GetCommandParameter(this ICommandSource commandSource)
        {
            var commandParameter = commandSource?.CommandParameter;

            // if no command parameter is present, use the DataContext (if it exists)
            if (commandParameter == null)
            {
                // Without an explicit parameter, a source that isn't a FrameworkElement gets null.
                if(!(commandSource is FrameworkElement control))
                {
                    return null;
                }

                commandParameter = control.DataContext;
            }

            return commandParameter;
        }

        private static void UpdateIsPressed(this ICommandSourceControl control)
        {
            if (control.IsMouseWithinControlBounds())
            {
                control.SetIsPressed(true);
            }
            else
            {
                if (control.IsPressed)
                {
                    control.SetIsPressed(false);
                }
            }
        }

        public static void SetIsPressed(this ICommandSourceControl control, bool isPressed, bool useTransitions = true)
        {
            // Acts only on a change, so repeated calls don't rerun the state transition; the
            // control must be a FrameworkElement or the cast throws.
            if (isPressed && !control.IsPressed)
            {
                control.IsPressed = true;
                VisualStateManager.GoToState((FrameworkElement)control, "Pressed", useTransitions);
            }
            else if (!isPressed && control.IsPressed)
            {
                control.IsPressed = false;
                VisualStateManager.GoToState((FrameworkElement)control, "UnPressed", useTransitions);
            }
        }

        private static bool IsInMainFocusScope(this ICommandSourceControl control)
        {
            var focusScope = FocusManager.GetFocusScope((DependencyObject)control) as Visual;
            return focusScope == null || VisualTreeHelper.GetParent(focusScope) == null;
        }

        private static bool IsMouseWithinControlBounds(this ICommandSourceControl control)
        {
            var castControl = (FrameworkElement)control;
            var position = Mouse.PrimaryDevice.GetPosition(control);
            // Position is relative to the control's top-left, and edges count as inside: for a 100
            // by 30 control, (100, 30) is inside and (-1, 10) is not.
            return position.X >= 0 && position.X <= castControl.ActualWidth && position.Y >= 0 &&
                   position.Y <= castControl.ActualHeight;
        }
    }
}
