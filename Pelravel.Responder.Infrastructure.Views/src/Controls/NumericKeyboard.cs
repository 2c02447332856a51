/*
 * On-screen number pad whose template buttons send routed commands. Digits or text go out as text
 * input, and named keys as key events. Each goes to InputElement when set, otherwise to whichever
 * element has keyboard focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class NumericKeyboard : Control
{
    /// <summary>
    /// Shared by all instances; each keyboard attaches its own handlers, so only commands routed
    /// through a keyboard reach it.
    /// </summary>
    public static RoutedCommand InputNumberCommand = new RoutedUICommand("InputNumber", "InputNumber", typeof(NumericKeyboard));
    public static RoutedCommand InputKeyCommand = new RoutedUICommand("InputKey", "InputKey", typeof(NumericKeyboard));

    public static readonly DependencyProperty InputElementProperty = DependencyProperty.Register(
        "InputElement", typeof(IInputElement), typeof(NumericKeyboard), new PropertyMetadata(null));

    public IInputElement InputElement
    {
        get => (IInputElement) GetValue(InputElementProperty);
        set => SetValue(InputElementProperty, value);
    }

    static NumericKeyboard()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericKeyboard), 
            new FrameworkPropertyMetadata(typeof(NumericKeyboard)));
    }

    public NumericKeyboard()
    {
        var numberBinding = new CommandBinding(InputNumberCommand, OnInputNumber);
        var keyBinding = new CommandBinding(InputKeyCommand, OnInputKey);
        CommandBindings.Add(numberBinding);
        CommandBindings.Add(keyBinding);
    }

    private void OnInputNumber(object sender, ExecutedRoutedEventArgs e) {
        // The command parameter must be a string; any other type makes the cast throw.
        var number = (string)e.Parameter;
        KeyboardHelper.RaiseTextEventOnInput(InputElement ?? Keyboard.FocusedElement, number);
    }

    private void OnInputKey(object sender, ExecutedRoutedEventArgs e) {
        // The parameter must be a boxed Key value; anything else fails the cast.
        var key = (Key)e.Parameter;
        KeyboardHelper.RaiseKeyEventOnInput(InputElement ?? Keyboard.FocusedElement, key);
    }
}
