/*
 * Mirrors whether the attached element has focus into the bindable HasFocus property, which stays
 * false until the first focus event. Ordinary elements are tracked through GotFocus and LostFocus.
 * A BaseAutoCompleteBox is instead tracked through keyboard focus anywhere within it. OnDetaching
 * takes the same branch as OnAttached, so the handlers it removes are exactly the ones that were
 * added.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Behaviour;

public class OnFocusBehaviour
  : Behavior<UIElement>
{
  public static readonly DependencyProperty HasFocusProperty
    = DependencyProperty.Register(nameof(HasFocus)
                                , typeof(bool)
                                , typeof(OnFocusBehaviour)
                                , new PropertyMetadata(false));

  public bool HasFocus
  {
    get => (bool)GetValue(HasFocusProperty);
    set => SetValue(HasFocusProperty, value);
  }

  protected override void OnAttached()
  {
    if (AssociatedObject is BaseAutoCompleteBox)
    {
      AssociatedObject.IsKeyboardFocusWithinChanged += AssociatedObjectOnIsKeyboardFocusedChanged;

      return;
    }

    AssociatedObject.GotFocus += AssociatedObjectOnGotFocus;
    AssociatedObject.LostFocus += AssociatedObjectOnLostFocus;
  }

  protected override void OnDetaching()
  {
    if (AssociatedObject is BaseAutoCompleteBox)
    {
      AssociatedObject.IsKeyboardFocusWithinChanged -= AssociatedObjectOnIsKeyboardFocusedChanged;

      return;
    }

    AssociatedObject.GotFocus -= AssociatedObjectOnGotFocus;
    AssociatedObject.LostFocus -= AssociatedObjectOnLostFocus;
  }

  /// <summary>
  /// GotFocus bubbles, so it also fires when a child takes focus. IsFocused refers to the element
  /// itself, so in that case HasFocus becomes false.
  /// </summary>
  private void AssociatedObjectOnGotFocus(object sender, RoutedEventArgs e)
  {
    if (sender is not UIElement element)
    {
      return;
    }

    HasFocus = element.IsFocused;
  }

  private void AssociatedObjectOnLostFocus(object sender, RoutedEventArgs e)
  {
    if (sender is not UIElement element)
    {
      return;
    }

    HasFocus = element.IsFocused;
  }

  private void AssociatedObjectOnIsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
  {
    // Checks the changed property so that only the keyboard-focus-within value is copied into
    // HasFocus.
    if (e.Property.Name != nameof(UIElement.IsKeyboardFocusWithin))
    {
      return;
    }

    HasFocus = (bool)e.NewValue;
  }
}
