/*
 * Lets XAML attach an ICommand that runs when the mouse is pressed on an element.
 */
using System.Windows;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class ClickHelper
{
  public static readonly DependencyProperty OnClickProperty = DependencyProperty.RegisterAttached("OnClick", typeof(ICommand), typeof(ClickHelper), new FrameworkPropertyMetadata(null, OnClickAttached));

  public static void SetOnClick(UIElement element, ICommand value)
    => element.SetValue(OnClickProperty, value);

  public static ICommand GetOnClick(UIElement element)
    => (ICommand)element.GetValue(OnClickProperty);

  private static void OnClickAttached(DependencyObject d, DependencyPropertyChangedEventArgs e)
  {
    if (d is not FrameworkElement fe)
    {
      return;
    }

    // Removing the handler first keeps it from being added twice when the command changes.
    // Clearing the property to null leaves it removed.
    fe.MouseDown -= OnClick;

    if (e.NewValue is ICommand)
    {
      fe.MouseDown += OnClick;
    }
  }

  /// <summary>
  /// Handles MouseDown for any mouse button and reads the current command from the element. It runs
  /// the command without a parameter only when the element is Visible and CanExecute returns true.
  /// </summary>
  private static void OnClick(object sender, MouseButtonEventArgs e)
  {
    if ((sender is not UIElement element) ||
        (element.Visibility != Visibility.Visible))
    {
      return;
    }

    ICommand onClick = GetOnClick(element);

    if (onClick is not null &&
        onClick.CanExecute(null))
    {
      onClick.Execute(null);
    }
  }
}
