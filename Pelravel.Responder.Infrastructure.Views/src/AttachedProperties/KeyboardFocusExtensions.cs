/*
 * Keeps an attached HasKeyboardFocus flag on every Control that is true only while the control
 * holds focus that arrived through the keyboard, so styles can tell keyboard focus apart from
 * focus given by a mouse click. The static constructor registers class handlers for focus gain and
 * focus loss on all Controls. Each handler acts only for the element that itself gained or lost
 * focus, and writes the flag through UpdateHasFocus. The handlers exist only once this type has
 * been touched, for example when markup refers to the property.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class KeyboardFocusExtensions
{
    public static readonly DependencyProperty HasKeyboardFocusProperty = DependencyProperty.RegisterAttached("HasKeyboardFocus", typeof(bool), typeof(KeyboardFocusExtensions), new FrameworkPropertyMetadata(false));

    public static void SetHasKeyboardFocus(UIElement element, bool value)
    {
        element.SetValue(HasKeyboardFocusProperty, value);
    }

    public static bool GetHasKeyboardFocus(UIElement element)
    {
        return (bool)element.GetValue(HasKeyboardFocusProperty);
    }

    static KeyboardFocusExtensions()
    {
        EventManager.RegisterClassHandler(typeof(Control), Keyboard.GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(OnGotKeyboardFocus));
        EventManager.RegisterClassHandler(typeof(Control), Keyboard.LostKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(OnLostKeyboardFocus));
    }

    private static void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        // Focus events are routed, so ancestor Controls also get them; checking OriginalSource
        // keeps a parent from taking on its child's focus state.
        if (!sender.Equals(e.OriginalSource))
        {
            return;
        }

        UpdateHasFocus(sender as Control, false);
    }

    private static void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        if (!sender.Equals(e.OriginalSource))
        {
            return;
        }

        // Focus gained through a mouse or stylus sets the flag to false rather than leaving an
        // older value in place.
        UpdateHasFocus(sender as Control, IsKeyboardMostRecentInputDevice());
    }

    private static void UpdateHasFocus(Control? control, bool value)
    {
        if (control != null)
        {
            SetHasKeyboardFocus(control, value);
        }
    }

    private static bool IsKeyboardMostRecentInputDevice()
    {
        return InputManager.Current.MostRecentInputDevice is KeyboardDevice;
    }
}
