/*
 * Provides an on-screen keypad control that turns routed commands into keyboard input. Commands
 * carry either text or a Key and are sent through KeyboardHelper to InputElement when it is set,
 * or otherwise to whichever element has keyboard focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class NumericKeyboard : Control
    {
        /// <summary>
        /// Static commands that template buttons can invoke; InputNumber expects a string parameter
        /// and InputKey expects a Key.
        /// </summary>
        public static RoutedCommand InputNumberCommand = new RoutedUICommand("InputNumber", "InputNumber", typeof(NumericKeyboard));
        public static RoutedCommand InputKeyCommand = new RoutedUICommand("InputKey", "InputKey", typeof(NumericKeyboard));

        /// <summary>
        /// Explicit input target; null leaves input going to the focused element.
        /// </summary>
        public static readonly DependencyProperty InputElementProperty =
            DependencyProperty.Register(
                nameof(InputElement),
                typeof(IInputElement),
                typeof(NumericKeyboard),
                new PropertyMetadata(null));

        public IInputElement InputElement
        {
            get => (IInputElement)GetValue(InputElementProperty);
            set => SetValue(InputElementProperty, value);
        }

        /// <summary>
        /// Points the default style key at this type so the theme style for NumericKeyboard is
        /// applied.
        /// </summary>
        static NumericKeyboard()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericKeyboard),
                new FrameworkPropertyMetadata(typeof(NumericKeyboard)));
        }

        public NumericKeyboard()
        {
            // Bindings are added per instance so commands raised from inside this control are
            // handled here.
            CommandBinding inputNumberCommandBinding = new CommandBinding(InputNumberCommand, OnInputNumber);
            CommandBinding inputKeyCommandBinding = new CommandBinding(InputKeyCommand, OnInputKey);
            CommandBindings.Add(inputNumberCommandBinding);
            CommandBindings.Add(inputKeyCommandBinding);
        }

        private void OnInputNumber(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter that is not a string throws InvalidCastException.
            string parameter = (string)e.Parameter;
            KeyboardHelper.RaiseTextEventOnInput(InputElement ?? Keyboard.FocusedElement, parameter);
        }

        private void OnInputKey(object sender, ExecutedRoutedEventArgs e)
        {
            // The unboxing cast requires a boxed Key; any other type throws.
            Key parameter = (Key)e.Parameter;
            KeyboardHelper.RaiseKeyEventOnInput(InputElement ?? Keyboard.FocusedElement, parameter);
        }
    }
}
